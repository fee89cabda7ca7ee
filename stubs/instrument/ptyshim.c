/*
 * Stand-in for a real serial port's modem lines, for runs against stubs/instrument/instrument.py.
 * Mono 6.8's SerialPort.Open() sets DTR and RTS with the TIOCMGET/TIOCMSET ioctls; a
 * pseudo-terminal has no modem lines and refuses them, so Open() throws "Inappropriate ioctl
 * for device". Loaded with LD_PRELOAD, this library lets those calls succeed on pty slaves
 * (no line is set, none is reported) and passes every other call on unchanged.
 * Build: gcc -shared -fPIC -o ptyshim.so ptyshim.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>

/* Unix98 pty slaves (/dev/pts/N) have the character major numbers 136 to 143. */
static int is_pty_slave(int fd)
{
    struct stat st;
    return fstat(fd, &st) == 0 && S_ISCHR(st.st_mode) && major(st.st_rdev) >= 136 && major(st.st_rdev) <= 143;
}

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    va_start(args, request);
    void *arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    if ((request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC) && is_pty_slave(fd))
    {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return real_ioctl(fd, request, arg);
}

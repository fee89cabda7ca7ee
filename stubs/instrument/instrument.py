#!/usr/bin/env python3
"""Stand-in for a surveying total station or digital level on a serial line.

No instrument exists here. This opens a pseudo-terminal pair, prints the path of its slave end
(the port name to give CommParameters/@port_name in the settings) and answers the commands of
the five drivers of src/_Common/Survey/Polling/Polling.cs with one fixed reading, in each
driver's reply format: TopconGTS, LeicaTPS_GSI, LeicaTPS_GeoCom, LeicaNA_GSI (level) and
SOKKIA_SET_Series. The driver is known from the command it sends. It runs until it is killed;
a stopped stand-in (kill -STOP) keeps its port but answers nothing.

    python3 stubs/instrument/instrument.py --hz "123 45 10" --zenith "88 30 15" \
        --sd 328.084ft [--rod 4.921ft] [--link /tmp/efb-instrument]

Angles are degrees, minutes and seconds. Distances end in ft (US survey feet) or m. Each driver
is sent them in its own unit: metres for GeoCom, thousandths of a foot for Topcon and GSI, feet
for Sokkia; the level sends its sight distance (--sd) and rod reading (--rod) in feet.
--link makes a symbolic link to the pty, for a port name that stays the same between runs.
"""
import argparse
import math
import os
import pty
import tty

FOOT = 1200.0 / 3937.0  # metres in a US survey foot, as the program converts
ACK = "\x06006"


def angle(text):
    """'D M S' to (degrees, minutes, seconds)."""
    d, m, s = (text.split() + ["0", "0"])[:3]
    return int(d), int(m), float(s)


def distance(text):
    """'12.5ft' or '3.81m' to (value, unit)."""
    for unit in ("ft", "m"):
        if text.endswith(unit):
            return float(text[:-len(unit)]), unit
    raise argparse.ArgumentTypeError("a distance ends in ft or m: " + text)


def feet(dist):
    return dist[0] if dist[1] == "ft" else dist[0] / FOOT


def metres(dist):
    return dist[0] if dist[1] == "m" else dist[0] * FOOT


def packed(a, sec_digits=2):
    """DDDMMSS, or DDDMMSSs with sec_digits 3."""
    return "%03d%02d%0*d" % (a[0], a[1], sec_digits, round(a[2] * 10 ** (sec_digits - 2)))


def radians(a):
    return repr((a[0] + a[1] / 60.0 + a[2] / 3600.0) * math.pi / 180.0)


def thousandths(value):
    return "%08d" % round(value * 1000)


class Instrument:
    """Answers one command line at a time."""

    def __init__(self, args):
        self.hz, self.zenith, self.sd, self.rod = args.hz, args.zenith, args.sd, args.rod
        self.topcon_distance = False

    def answer(self, cmd):
        hz, v = self.hz, self.zenith
        # Topcon: Z mode commands are acknowledged; C067 reads in the last mode set.
        if cmd.startswith("Z"):
            self.topcon_distance = cmd in ("Z33090", "Z35092")
            return ACK + "\x03"
        if cmd == "C067":
            if self.topcon_distance:
                return "?+%sf%s+%sd12\r\n\x03" % (thousandths(feet(self.sd)), packed(v), packed(hz))
            return "<%s+%s+0000d99\r\n\x03" % (packed(v), packed(hz))
        # Leica TPS, GSI words: 21 Hz, 22 V, 31 slope distance.
        if cmd.startswith("GET/M/WI21/WI22"):
            words = "21.324+%s 22.324+%s " % (packed(hz, 3), packed(v, 3))
            if cmd.endswith("/WI31"):
                words += "31..01+%s " % thousandths(feet(self.sd))
            return words + "\r\n"
        # Leica TPS, GeoCom: 2107 angles, 17017 distance and angles, in radians and metres.
        if cmd.startswith("%R1Q,2107:"):
            return "%%R1P,0,0:0,%s,%s\r\n" % (radians(hz), radians(v))
        if cmd.startswith("%R1Q,17017:"):
            return "%%R1P,0,0:0,%s,%s,%r,2\r\n" % (radians(hz), radians(v), metres(self.sd))
        # Leica digital level: c wakes it, then GSI words 32 distance and 330 rod reading.
        if cmd == "c":
            return "?\r\n"
        if cmd == "GET/M/11/32/330":
            return "110001+00000001 32...1+%s 330..1+%s \r\n" % (thousandths(feet(self.sd)), thousandths(feet(self.rod)))
        # Sokkia SET: Ee angles, Ea distance and angles; angles as D.MMSS.
        sokkia = lambda a: "%d.%02d%02d" % (a[0], a[1], round(a[2]))
        if cmd == "Ee":
            return "0,0,0,0,0,%s,%s,0,0\r\n" % (sokkia(v), sokkia(hz))
        if cmd == "Ea":
            return "0,0,0,0,0,%.3f,%s,%s\r\n" % (feet(self.sd), sokkia(v), sokkia(hz))
        # Stops and resets (N078, ?, DC2) need no answer.
        return ""


def main():
    parser = argparse.ArgumentParser(description="Stand-in total station or level on a pty.")
    parser.add_argument("--hz", type=angle, default="0 0 0", help="horizontal angle, 'D M S'")
    parser.add_argument("--zenith", type=angle, default="90 0 0", help="zenith angle, 'D M S'")
    parser.add_argument("--sd", type=distance, default="0m", help="slope distance, e.g. 328.084ft or 100m")
    parser.add_argument("--rod", type=distance, default="0m", help="level rod reading, e.g. 4.921ft")
    parser.add_argument("--link", help="symbolic link to make to the pty")
    args = parser.parse_args()
    instrument = Instrument(args)
    master, slave = pty.openpty()
    tty.setraw(slave)  # the slave stays open here too, so the program may close and reopen it
    port = os.ttyname(slave)
    if args.link:
        if os.path.lexists(args.link):
            os.remove(args.link)
        os.symlink(port, args.link)
        port = args.link
    print(port, flush=True)
    pending = b""
    while True:
        pending += os.read(master, 1024)
        while b"\r" in pending:
            line, pending = pending.split(b"\r", 1)
            reply = instrument.answer(line.strip(b"\n\x03 ").decode("latin-1"))
            if reply:
                os.write(master, reply.encode("latin-1"))


if __name__ == "__main__":
    main()

#!/bin/bash
# Builds the program, its stand-ins and the tests, then runs the tests under Mono.
# The last line printed is "N passed, N failed".
set -e
cd "$(dirname "$0")/.."
dotnet build tests/EFB.Tests/EFB.Tests.csproj -c Release -nologo -v q
# The stand-in instrument's pty shim (stubs/instrument), preloaded into the test run below.
mkdir -p stubs/instrument/bin && gcc -shared -fPIC -o stubs/instrument/bin/ptyshim.so stubs/instrument/ptyshim.c -ldl
if [ -z "$DISPLAY" ]; then
    DISPLAY_NUMBER=97
    while [ -e /tmp/.X$DISPLAY_NUMBER-lock ]; do DISPLAY_NUMBER=$((DISPLAY_NUMBER + 1)); done
    Xvfb :$DISPLAY_NUMBER -screen 0 1280x1024x24 >/dev/null 2>&1 &
    XVFB_PID=$!
    trap 'kill $XVFB_PID' EXIT
    export DISPLAY=:$DISPLAY_NUMBER
    sleep 2
fi
export MONO_IOMAP=all
# The runner runs from the tests' folder, so that the program finds its settings beside it.
BIN=tests/EFB.Tests/bin/Release/net48
cp "$(dotnet nuget locals global-packages -l | sed 's/^[^ ]* //')"/xunit.runner.console/2.9.3/tools/net48/* "$BIN/"
# The field books the tests make go to a home folder of their own.
export HOME="$(mktemp -d)"
set +e
LD_PRELOAD="$PWD/stubs/instrument/bin/ptyshim.so" mono "$BIN/xunit.console.exe" "$BIN/EFB.Tests.dll" -noappdomain -parallel none -xml "$HOME/result.xml"
set -e
python3 - "$HOME/result.xml" <<'PY'
import os, sys, xml.etree.ElementTree as ET
if not os.path.exists(sys.argv[1]):
    sys.exit(print("0 passed, 1 failed"))
a = ET.parse(sys.argv[1]).getroot().findall("assembly")
print("%d passed, %d failed" % (sum(int(x.get("passed")) for x in a), sum(int(x.get("failed")) + int(x.get("errors", 0)) for x in a)))
PY

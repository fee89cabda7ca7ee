#!/bin/bash
# Builds the program, its stand-ins and the tests, then runs the tests under Mono.
# The last line printed is "N passed, N failed".
set -e
cd "$(dirname "$0")/.."
dotnet build tests/EFB.Tests/EFB.Tests.csproj -c Release -nologo -v q
if [ -z "$DISPLAY" ]; then
    Xvfb :97 -screen 0 1280x1024x24 >/dev/null 2>&1 &
    XVFB_PID=$!
    trap 'kill $XVFB_PID' EXIT
    export DISPLAY=:97
    sleep 2
fi
export MONO_IOMAP=all
# The runner runs from the tests' folder, so that the program finds its settings beside it.
BIN=tests/EFB.Tests/bin/Release/net48
cp "$(dotnet nuget locals global-packages -l | sed 's/^[^ ]* //')"/xunit.runner.console/2.9.3/tools/net48/* "$BIN/"
# The field books the tests make go to a home folder of their own.
export HOME="$(mktemp -d)"
set +e
mono "$BIN/xunit.console.exe" "$BIN/EFB.Tests.dll" -noappdomain -parallel none -xml "$HOME/result.xml"
set -e
python3 - "$HOME/result.xml" <<'PY'
import os, sys, xml.etree.ElementTree as ET
if not os.path.exists(sys.argv[1]):
    sys.exit(print("0 passed, 1 failed"))
a = ET.parse(sys.argv[1]).getroot().findall("assembly")
print("%d passed, %d failed" % (sum(int(x.get("passed")) for x in a), sum(int(x.get("failed")) + int(x.get("errors", 0)) for x in a)))
PY

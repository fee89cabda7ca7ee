#!/bin/bash
# Builds the program and starts it under Mono.
set -e
cd "$(dirname "$0")"
dotnet build src/EFB.csproj -c Release -nologo -v q
# The settings file ships the Windows text editor; here reports and logs open in Debian's mousepad.
dpkg -s mousepad >/dev/null 2>&1 || { apt-get update -qq; apt-get install -y -qq mousepad; }
sed -i "s|<TextEditor>.*</TextEditor>|<TextEditor>$(command -v mousepad)</TextEditor>|" src/bin/Release/net48/EFB_Settings.xml
export MONO_IOMAP=all
exec mono src/bin/Release/net48/EFB.exe "$@"

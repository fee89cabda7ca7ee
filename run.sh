#!/bin/bash
# Builds the program and starts it under Mono.
set -e
cd "$(dirname "$0")"
dotnet build src/EFB.csproj -c Release -nologo -v q
export MONO_IOMAP=all
exec mono src/bin/Release/net48/EFB.exe "$@"

#!/bin/bash
# Builds the program, lays out the sample client and host beside it (stubs/sample/setup.sh), puts
# the regsvr32 stand-in on PATH and starts the program from its output folder, under Xvfb when no
# display is set.
set -e
cd "$(dirname "$0")/.."
stubs=$(pwd)/stubs
dotnet build src/CodeUpdate.csproj -v q -nologo
bash stubs/sample/setup.sh src/bin/Debug/net48
cd src/bin/Debug/net48
export PATH="$stubs:$PATH" MONO_IOMAP=all
if [ -n "$DISPLAY" ]; then exec mono CodeUpdate.exe; else exec xvfb-run -a mono CodeUpdate.exe; fi

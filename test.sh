#!/bin/sh
# Builds StickyArt and its tests, then runs every test under Xvfb on a temporary XDG_DATA_HOME.
set -e
cd "$(dirname "$0")"
dotnet build tests/StickyArt.Tests.csproj -nologo -v q
XDG_DATA_HOME="$(mktemp -d)/data"
export XDG_DATA_HOME
mkdir -p "$XDG_DATA_HOME"
timeout 1200 xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/bin/Debug/net48/StickyArt.Tests.dll -noappdomain "$@"

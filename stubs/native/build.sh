#!/bin/sh
# Builds the stand-ins for the plug-in's native Windows DLLs and for the vendor's calibration tool
# with the machine's cc, into the folder given as $1 (created if missing; rebuilt every run):
#   libColorTemper.so libColorGamutICC.so libIcnGamma.so libuser32.so  (for Mono's dllmap)
#   QualityAdjust.exe                                                   (an ELF program)
# Exits non-zero on the first failure.
set -eu

if [ $# -ne 1 ] || [ -z "$1" ]; then
    echo "usage: $0 TARGET_FOLDER" >&2
    exit 2
fi

here=$(cd "$(dirname "$0")" && pwd)
out=$1
mkdir -p "$out"
CC=${CC:-cc}

for lib in ColorTemper ColorGamutICC IcnGamma user32; do
    "$CC" -shared -fPIC -O2 -Wall -o "$out/lib$lib.so" "$here/$lib.c" -lm
done
"$CC" -O2 -Wall -o "$out/QualityAdjust.exe" "$here/QualityAdjust.c" -lpthread

echo "built into $out: libColorTemper.so libColorGamutICC.so libIcnGamma.so libuser32.so QualityAdjust.exe"

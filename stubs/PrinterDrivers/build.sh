# Builds the driver stand-ins BillPrint.dll and PosDriver.dll (32-bit Windows, mingw-w64) into bin/: bash stubs/PrinterDrivers/build.sh
# 32-bit because the client runs as a 32-bit process: its Windows build is x86 (win-x86, chosen for its native SQLite), and
# SoftKeyboard turns off WOW64 redirection, which only a 32-bit process on 64-bit Windows needs.
# --kill-at exports the stdcall functions under their plain names, which GetProcAddress looks up.
set -eu
cd "$(dirname "$0")"
mkdir -p bin
for name in BillPrint PosDriver; do
    i686-w64-mingw32-gcc -shared -O2 -s -Wall -static-libgcc -Wl,--kill-at -o "bin/$name.dll" "$name.c"
done

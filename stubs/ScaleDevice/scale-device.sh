# Stand-in for the cashier's serial scale (brand 100, raw stream read by ComPos's DJCommonSteelYard): a pty that streams the weight.
# Usage: bash scale-device.sh WEIGHT_KG [LINK]   e.g. bash scale-device.sh 1.234
# Prints LINK (default /tmp/ttyScale0), a symlink to the pty that socat makes; point the scale's serial port at it.
# Every 100 ms it sends "W" + the weight right-aligned in 7 characters + CR LF ("W  1.234\r\n"), the frame
# CommonAnalysis reads for SteelTypeEnmu.DJLow. The pty takes any baud rate, data bits and parity. Stop it with Ctrl+C.
set -eu
if [ "${1:-}" = --feed ]; then
    while printf 'W%7s\r\n' "$2"; do sleep 0.1; done
    exit 0
fi
weight=${1:?usage: bash scale-device.sh WEIGHT_KG [LINK]}
link=${2:-/tmp/ttyScale0}
rm -f "$link"
echo "$link"
exec socat PTY,link="$link",raw,echo=0 EXEC:"bash $0 --feed $weight"

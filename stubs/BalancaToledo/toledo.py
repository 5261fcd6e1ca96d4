#!/usr/bin/env python3
# Stand-in for a Toledo scale (a device: not rebuilt). socat gives it a serial pty, e.g.
#   socat pty,link=/tmp/balanca,raw,echo=0 EXEC:"python3 stubs/BalancaToledo/toledo.py 01.250"
# and it answers each ENQ (0x05) with STX <weight> ETX, as the scale does.
import os
import sys

peso = (sys.argv[1] if len(sys.argv) > 1 else "00.000").encode()
while True:
    b = os.read(0, 1)
    if not b:
        break
    if b == b"\x05":
        os.write(1, b"\x02" + peso + b"\x03")

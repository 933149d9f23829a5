#!/usr/bin/env python3
# Stand-in for the PIC board: links a pseudo-terminal as COM1 in the working folder,
# starts the command given (the program), sends it a frame for each line read
# (ax ay az gyro1 gyro2 temperature, as README.md says) and passes on the line it
# prints for it. At end of input it unplugs the line.
import os, pty, struct, subprocess, sys, tty

master, slave = pty.openpty()
tty.setraw(slave)
if os.path.lexists("COM1"):
    os.remove("COM1")
os.symlink(os.ttyname(slave), "COM1")
program = subprocess.Popen(sys.argv[1:], stdout=subprocess.PIPE, text=True)
for line in sys.stdin:
    ax, ay, az, g1, g2, t = map(int, line.split())
    os.write(master, struct.pack(">6H", *[a << 2 & 0xFFFF for a in (ax, ay, az)], g1, g2, t))
    print(program.stdout.readline(), end="", flush=True)
os.close(master)
program.wait()
os.remove("COM1")

#!/usr/bin/env python3
"""Stand-in for the sensor device: python3 stubs/sensor.py PORT READINGS
Listens on 127.0.0.1:PORT, takes one connection and answers each request line with the next line of
the READINGS file and CR LF; it closes after the last."""
import socket
import sys

port, path = int(sys.argv[1]), sys.argv[2]
readings = [line.rstrip("\r\n") for line in open(path)]
with socket.create_server(("127.0.0.1", port)) as server:
    connection, _ = server.accept()
    with connection, connection.makefile("rb") as requests:
        for reading in readings:
            if not requests.readline():
                break
            connection.sendall(reading.encode("ascii") + b"\r\n")

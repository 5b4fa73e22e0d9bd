#!/usr/bin/python3
# Stand-in for hex2bin.exe, which Packer.Convert_hex_file_to_bin_file runs: converts an Intel HEX file to the .bin file beside it.
"""usage: hex2bin.exe FILE.hex   ->  writes FILE.bin (the name without its extension, plus .bin)

As the Windows tool does: the image runs from the lowest to the highest address the records fill, gaps are 0xFF.
Record types 00 data, 01 end, 02 extended segment address, 04 extended linear address, 03/05 start address (ignored).
A line with a bad checksum or a bad record stops the conversion (exit 1, no output file).
"""
import os, sys


def convert(hex_path):
    data, base = {}, 0
    with open(hex_path, "r", encoding="ascii") as f:
        for number, line in enumerate(f, 1):
            line = line.strip()
            if not line:
                continue
            if not line.startswith(":"):
                raise ValueError("line %d: no record" % number)
            record = bytes.fromhex(line[1:])
            if len(record) < 5 or len(record) != record[0] + 5 or sum(record) & 0xFF:
                raise ValueError("line %d: bad length or checksum" % number)
            count, address, kind, payload = record[0], int.from_bytes(record[1:3], "big"), record[3], record[4:4 + record[0]]
            if kind == 0:
                for i, byte in enumerate(payload):
                    data[base + address + i] = byte
            elif kind == 1:
                break
            elif kind == 2:
                base = int.from_bytes(payload, "big") << 4
            elif kind == 4:
                base = int.from_bytes(payload, "big") << 16
            elif kind not in (3, 5):
                raise ValueError("line %d: record type %d" % (number, kind))
    if not data:
        raise ValueError("no data records")
    low, high = min(data), max(data)
    image = bytearray(b"\xff" * (high - low + 1))
    for address, byte in data.items():
        image[address - low] = byte
    bin_path = os.path.splitext(hex_path)[0] + ".bin"
    with open(bin_path, "wb") as f:
        f.write(image)
    return bin_path, low, len(image)


if __name__ == "__main__":
    if len(sys.argv) != 2:
        sys.exit("usage: hex2bin FILE.hex")
    try:
        path, low, size = convert(sys.argv[1])
    except (OSError, ValueError) as error:
        sys.exit("hex2bin: %s: %s" % (sys.argv[1], error))
    print("hex2bin: %s, lowest address 0x%08X, %d bytes" % (path, low, size))

#!/usr/bin/env python3
"""Writes blank placeholder art: one flat, fully opaque PNG per line of placeholders.txt.

Each PNG goes to Content/<content name>.png (an existing file is left untouched when its
bytes are already right). Then the texture section of Content.mgcb, between the lines
"# begin generated textures" and "# end generated textures", is rewritten with one
TextureImporter/TextureProcessor block per listed PNG (the markers are appended if absent).
To add a texture: add a line to placeholders.txt and rerun this script. Standard library only.
"""
import hashlib
import os
import struct
import sys
import zlib

HERE = os.path.dirname(os.path.abspath(__file__))
CONTENT = os.path.dirname(HERE)
LIST = os.path.join(HERE, "placeholders.txt")
MGCB = os.path.join(CONTENT, "Content.mgcb")
BEGIN, END = "# begin generated textures", "# end generated textures"


def parse_colour(text):
    text = text.strip().lstrip("#")
    if text == "clear":
        return None

    if "," in text:
        rgb = tuple(int(v) for v in text.split(","))
    else:
        rgb = tuple(int(text[i:i + 2], 16) for i in (0, 2, 4))
    if len(rgb) != 3 or not all(0 <= v <= 255 for v in rgb):
        raise ValueError("bad colour " + text)
    return rgb


def name_colour(name):
    # Mid-range channels so every placeholder is visible on black and on white.
    d = hashlib.md5(name.encode("utf-8")).digest()
    return tuple(48 + b % 160 for b in d[:3])


def read_list():
    entries = {}
    with open(LIST, encoding="utf-8") as f:
        for lineno, line in enumerate(f, 1):
            line = line.strip()
            if not line or line.startswith("#"):
                continue
            parts = line.split()
            if len(parts) not in (3, 4):
                sys.exit("%s:%d: expected '<name> <width> <height> [colour]'" % (LIST, lineno))
            name = parts[0].replace("\\", "/").strip("/")
            if name.lower().endswith(".png"):
                name = name[:-4]
            w, h = int(parts[1]), int(parts[2])
            if w <= 0 or h <= 0:
                sys.exit("%s:%d: size must be positive" % (LIST, lineno))
            colour = parse_colour(parts[3]) if len(parts) == 4 else name_colour(name)
            if name in entries:
                ow, oh, oc = entries[name]
                w, h, colour = max(w, ow), max(h, oh), colour if len(parts) == 4 else oc
            entries[name] = (w, h, colour)
    return entries


def png_bytes(w, h, rgb):
    """A flat opaque colour, or fully transparent where rgb is None."""
    def chunk(kind, data):
        return (struct.pack(">I", len(data)) + kind + data
                + struct.pack(">I", zlib.crc32(kind + data) & 0xFFFFFFFF))
    pixel, kind = (bytes(rgb), 2) if rgb else (bytes(4), 6)  # truecolour, or with alpha
    row = b"\x00" + pixel * w               # filter type 0, then the pixels
    ihdr = struct.pack(">IIBBBBB", w, h, 8, kind, 0, 0, 0)
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", ihdr)
            + chunk(b"IDAT", zlib.compress(row * h, 9)) + chunk(b"IEND", b""))


def write_pngs(entries):
    written = 0
    for name, (w, h, colour) in sorted(entries.items()):
        data = png_bytes(w, h, colour)
        path = os.path.join(CONTENT, *name.split("/")) + ".png"
        try:
            with open(path, "rb") as f:
                if f.read() == data:
                    continue
        except FileNotFoundError:
            pass
        os.makedirs(os.path.dirname(path), exist_ok=True)
        with open(path, "wb") as f:
            f.write(data)
        written += 1
    return written


def mgcb_block(name):
    return ("#begin {0}.png\n"
            "/importer:TextureImporter\n"
            "/processor:TextureProcessor\n"
            "/processorParam:ColorKeyColor=255,0,255,255\n"
            "/processorParam:ColorKeyEnabled=False\n"
            "/processorParam:GenerateMipmaps=False\n"
            "/processorParam:PremultiplyAlpha=True\n"
            "/processorParam:ResizeToPowerOfTwo=False\n"
            "/processorParam:MakeSquare=False\n"
            "/processorParam:TextureFormat=Color\n"
            "/build:{0}.png\n").format(name)


def rewrite_mgcb(entries):
    with open(MGCB, encoding="utf-8") as f:
        text = f.read()
    section = BEGIN + "\n\n" + "\n".join(mgcb_block(n) for n in sorted(entries)) + "\n" + END
    start, end = text.find(BEGIN), text.find(END)
    if start >= 0 and end > start:
        text = text[:start] + section + text[end + len(END):]
    elif start < 0 and end < 0:
        text = text.rstrip("\n") + "\n\n" + section + "\n"
    else:
        sys.exit("Content.mgcb: texture markers are broken; fix them by hand")
    with open(MGCB, "w", encoding="utf-8", newline="\n") as f:
        f.write(text)


def main():
    entries = read_list()
    written = write_pngs(entries)
    rewrite_mgcb(entries)
    print("%d textures listed, %d PNGs (re)written, Content.mgcb updated" % (len(entries), written))


if __name__ == "__main__":
    main()

#!/usr/bin/env python3
# Placeholder silent audio. Writes the XACT files the game opens (BallDrop.xgs, "Wave Bank.xwb",
# "Sound Bank.xsb") straight from the layouts that MonoGame 3.8.3's readers expect (AudioEngine,
# WaveBank, SoundBank, XactSound, XactClip in MonoGame.Framework/Audio/Xact). No XACT tool is used.
#
# Every cue plays the same 0.1 s of silence (16-bit mono PCM, 22050 Hz). Cues listed under [Music]
# in cues.txt go in category "Music" and loop until stopped; the ones under [Sounds] go in category
# "Sounds" and play once. Run it again after editing cues.txt:  python3 make_banks.py
# Standard library only. The output is the same byte for byte for the same cues.txt.
import os
import struct
import sys

HERE = os.path.dirname(os.path.abspath(__file__))
CUES_FILE = os.path.join(HERE, "cues.txt")
XGS_FILE = os.path.join(HERE, "BallDrop.xgs")
XWB_FILE = os.path.join(HERE, "Wave Bank.xwb")
XSB_FILE = os.path.join(HERE, "Sound Bank.xsb")

WAVE_BANK_NAME = "Wave Bank"  # the sound bank finds its wave bank by this name
CATEGORIES = ["Global", "Default", "Music", "Sounds"]  # XACT's first two, then the game's two
SECTIONS = {"[Music]": "Music", "[Sounds]": "Sounds"}
RATE = 22050
SAMPLES = RATE // 10  # 0.1 s
ZERO_DB = 180  # XACT volume byte for 0 dB (MonoGame's XactHelpers maps 180 to ~+0.03 dB)
UNUSED = 0xFFFFFFFF  # offsets MonoGame never reads


def read_cues(path):
    """Returns [(name, category)] in file order."""
    cues, seen, category = [], {}, None
    with open(path, encoding="utf-8") as f:
        for number, line in enumerate(f, 1):
            line = line.split("#", 1)[0].strip()
            if not line:
                continue
            if line.startswith("["):
                if line not in SECTIONS:
                    sys.exit("%s:%d: unknown section %s (use %s)" % (path, number, line, " or ".join(SECTIONS)))
                category = SECTIONS[line]
            elif category is None:
                sys.exit("%s:%d: cue %r comes before any [Music] or [Sounds] line" % (path, number, line))
            elif line in seen:
                sys.exit("%s:%d: cue %r is already on line %d" % (path, number, line, seen[line]))
            else:
                seen[line] = number
                cues.append((line, category))
    if not cues:
        sys.exit("%s: no cues" % path)
    return cues


def make_xgs():
    # AudioEngine: header, then one 10-byte record per category, then the names, NUL-terminated.
    # No variables, RPC curves or DSP presets.
    header_size = 77
    cats_offset = header_size
    names_offset = cats_offset + 10 * len(CATEGORIES)
    names = b"".join(n.encode("ascii") + b"\0" for n in CATEGORIES)
    end = names_offset + len(names)
    header = b"XGSF" + struct.pack(
        "<HHHIIBHHHHHHHIIIIIIIIIII",
        46, 42, 0, 0, 0, 1,           # tool version, format version 42, crc, last modified, platform
        len(CATEGORIES), 0, 0, 0,     # categories, variables, two unknowns
        0, 0, 0,                      # RPC curves, DSP presets, DSP parameters
        cats_offset, end,             # categories, variables
        UNUSED, UNUSED, UNUSED, UNUSED,
        names_offset, end,            # category names, variable names
        UNUSED, UNUSED, UNUSED)       # RPC curves, DSP presets, DSP parameters
    assert len(header) == header_size
    cats = b""
    for name in CATEGORIES:
        # max instances (0xFF = no limit), fade in ms, fade out ms, instance flags, unknown,
        # volume, visibility (bit 0 background music, bit 1 public)
        visibility = 0x03 if name == "Music" else 0x02
        cats += struct.pack("<BHHBHBB", 0xFF, 0, 0, 0, 0, ZERO_DB, visibility)
    return header + cats + names


def make_xwb():
    # WaveBank, version 46 (XNA 4.0): header with 5 segments (bank data, entry metadata, seek
    # tables, entry names, wave data), one entry holding the silence.
    data = bytes(SAMPLES * 2)
    bank_offset = 52
    meta_offset = bank_offset + 96
    wave_offset = meta_offset + 24
    header = b"WBND" + struct.pack("<ii", 46, 44) + struct.pack(
        "<10i",
        bank_offset, 96, meta_offset, 24, wave_offset, 0, wave_offset, 0, wave_offset, len(data))
    bank = struct.pack("<ii64siiiiq", 0, 1, WAVE_BANK_NAME.encode("ascii"), 24, 64, 4, 0, 0)
    # mini format: tag 0 = PCM (2 bits), channels (3), rate (18), block align (8), 16-bit flag (1)
    fmt = 0 | (1 << 2) | (RATE << 5) | (2 << 23) | (1 << 31)
    # flags and duration in samples, format, play offset, play length, loop start, loop length
    entry = struct.pack("<IIIIII", SAMPLES << 4, fmt, 0, len(data), 0, 0)
    out = header + bank + entry + data
    assert len(header) == bank_offset and len(header + bank) == meta_offset
    return out


def make_xsb(cues):
    # SoundBank: header, wave bank name, cue names, two sounds, then one simple cue per name
    # pointing at the sound for its category.
    header_size = 74
    wb_names_offset = header_size
    cue_names_offset = wb_names_offset + 64
    cue_names = b"".join(n.encode("utf-8") + b"\0" for n, _ in cues)
    sound_offset = cue_names_offset + len(cue_names)
    fixed = struct.pack("<BHBhBH", 0, CATEGORIES.index("Sounds"), ZERO_DB, 0, 0, 0)
    # Sounds: a simple sound, track 0 of wave bank 0, played once.
    sounds_sound = fixed + struct.pack("<HB", 0, 0)
    # Music: a complex sound with one clip whose one event plays track 0 with loop count 255,
    # which MonoGame turns into a looped SoundEffectInstance.
    music_offset = sound_offset + len(sounds_sound)
    clip_events_offset = music_offset + 10 + 9
    music_sound = struct.pack("<BHBhBHB", 0x01, CATEGORIES.index("Music"), ZERO_DB, 0, 0, 0, 1)
    music_sound += struct.pack("<BIHH", ZERO_DB, clip_events_offset, 0, 0)  # volume, events, filter
    event_info = 1  # event 1 = play wave, time stamp 0
    music_sound += struct.pack("<BIH", 1, event_info, 0)
    music_sound += struct.pack("<BBHBBHH", 0, 0, 0, 0, 255, 0, 0)  # track 0, bank 0, loop 255
    cues_offset = music_offset + len(music_sound)
    table = b"".join(
        struct.pack("<BI", 0, music_offset if cat == "Music" else sound_offset) for _, cat in cues)
    if len(cues) > 0xFFFF or len(cue_names) > 0xFFFF:
        sys.exit("too many cues for one sound bank")
    header = b"SDBK" + struct.pack(
        "<HHHIIBHHHHBHHHIIIIIIIIII",
        46, 43, 0, 0, 0, 1,             # tool version, format version 43, crc, last modified, platform
        len(cues), 0, 0, len(cues),     # simple cues, complex cues, unknown, total cues
        1, 2, len(cue_names), 0,        # wave banks, sounds, cue name table length, unknown
        cues_offset, UNUSED, cue_names_offset, UNUSED,
        UNUSED, UNUSED, wb_names_offset,  # variation tables, unknown, wave bank names
        UNUSED, UNUSED, sound_offset)   # cue name hash table, hash values, sounds
    assert len(header) == header_size
    wb_name = WAVE_BANK_NAME.encode("ascii").ljust(64, b"\0")
    return header + wb_name + cue_names + sounds_sound + music_sound + table


def main():
    cues = read_cues(CUES_FILE)
    for path, data in ((XGS_FILE, make_xgs()), (XWB_FILE, make_xwb()), (XSB_FILE, make_xsb(cues))):
        with open(path, "wb") as f:
            f.write(data)
    music = sum(1 for _, c in cues if c == "Music")
    print("wrote 3 banks: %d cues (%d music, %d sounds)" % (len(cues), music, len(cues) - music))


if __name__ == "__main__":
    main()

#!/usr/bin/env python3
"""Writes Resources/DB/<Table>.bytes from the readable tables beside this script.

Each <Table>.tsv has a header line naming the columns, then one row a line (tab-separated;
a line starting with # is a comment). The .bytes file is what the game's Data/<Table>.cs
read(BinaryReader) reads: an Int32 count, then each row's fields in the order below, as .NET's
BinaryWriter writes them (little-endian Int32 and Single, a 1-byte bool, a 7-bit length-prefixed
UTF-8 string). Levels.txt becomes Level.bytes in the layout that Data/LevelData.cs reads.
"""
import os, struct, sys

HERE = os.path.dirname(os.path.abspath(__file__))
OUT = os.path.dirname(HERE)

S, I, B, F = "str", "i32", "bool", "f32"
SCHEMA = {
    "Element": [("id", I), ("resouceID", S), ("type", I), ("displayType", I), ("soundCreate", S), ("soundDispear", S),
                ("effectID", S), ("typeParam", S), ("devourParam", S), ("color", I), ("canFall", B), ("canSlide", B),
                ("canDetonate", B), ("canBeDetonate", B), ("canBeHighLight", B), ("detonateChangeId", I), ("canBeBomb", B),
                ("bombChangeId", I), ("itemId", S), ("itemNum", S), ("throughable", B), ("canResetMove", B), ("canBeConvert", B)],
    "Wall": [("id", I), ("direction", I), ("canBeDetonate", B), ("detonateChangeId", I), ("canBeBomb", B), ("effectID", S), ("bombChangeId", I)],
    "Item": [("id", I), ("iconId", S), ("name", S), ("type", I), ("desc", S), ("tab", I), ("canInBag", B), ("canUseInBag", B),
             ("autoUse", B), ("elementID", I), ("chargeID", I), ("logic", I), ("logicParam", S), ("output", S), ("color", I), ("orders", I)],
    "Scene": [("id", I), ("resource", S), ("totalFightPos", I), ("isCycle", B)],
    "Monstor": [("id", I), ("pos", I), ("levelId", I), ("type", I), ("lvl", I), ("model", I), ("itemId", S), ("itemNum", S),
                ("hp1", I), ("hp2", I), ("hp3", I), ("immunoColor", I), ("skillElement", I), ("eleCount", I), ("attackType", I),
                ("skillCycle", I), ("skillTargetAI", I), ("aiTriggerRate", F)],
    "Pet": [("id", I), ("name", S), ("color", I), ("type", I), ("model", I), ("orders", I), ("ordersInColor", I)],
    "PetLevel": [("id", I), ("petId", I), ("lvl", I), ("attack", I), ("levelUpGold", I), ("levelUpRare", I), ("nextLevelId", I)],
    "PetStar": [("id", I), ("type", I), ("star", I), ("starUpGold", I), ("convertID", I), ("starUpItemId", I), ("starUpItemNum", I),
                ("elementId", I), ("skillArea", S), ("skillAttack", I), ("weaponModelId", I), ("nextStarId", I), ("maxEnergy", I)],
    "PetInstance": [("id", I), ("petLevelId", I), ("petStarId", I), ("itemID", I), ("pieces", I)],
    "Shop": [("id", I), ("name", S), ("type", I), ("itemID", I), ("itemCount", I), ("iconId", I), ("originalPrice", I), ("discount", I),
             ("nowPrice", I), ("isLimited", I), ("isIntroduction", B), ("introduction", S), ("demo", S), ("image", S), ("orders", I)],
    "Charge": [("id", I), ("type", I), ("itemID", I), ("itemCount", I), ("iconId", I), ("Price", I), ("PlayCount", I), ("introduction", S),
               ("orders", I), ("jd_param", S), ("mm_param", S), ("wo_param", S), ("ai_Param", S)],
    "UI": [("id", I), ("className", S), ("sprite", S), ("popup", B), ("area", I), ("pos", I), ("openWithNetwork", B)],
    "LevelParam": [("id", I), ("elementID1", I), ("percent1", I), ("rate1", F), ("elementID2", I), ("percent2", I), ("rate2", F),
                   ("elementID3", I), ("percent3", I), ("rate3", F), ("itemParam", S), ("starCount", I)],
    "StarExchange": [("id", I), ("name", S), ("type", I), ("paramID", I), ("num", I), ("orders", I), ("levelID", I)],
    "Signin": [("id", I), ("day", I), ("loop", I), ("pointOut", I), ("giving", S)],
    "Guide": [("id", I), ("type", I), ("conditions", I), ("giftPet", I), ("giftItems", S), ("actionType", I), ("actionParam", S)],
    "EggGroup": [("id", I), ("type", I), ("rate", I)],
    "EggItem": [("id", I), ("eggGroupId", I), ("rate", I), ("rewardType", I), ("reword", S)],
    "Lang": [("id", I), ("ch", S), ("en", S)],
    "Config": [("id", I), ("name", S), ("type", S), ("val", S)],
}


def string(s):
    b = s.encode("utf-8")
    n, out = len(b), bytearray()
    while True:
        if n < 0x80:
            out.append(n)
            break
        out.append((n & 0x7F) | 0x80)
        n >>= 7
    return bytes(out) + b


def value(kind, text):
    if kind == I:
        return struct.pack("<i", int(text))
    if kind == F:
        return struct.pack("<f", float(text))
    if kind == B:
        return struct.pack("<B", 1 if text.strip().lower() in ("1", "true") else 0)
    return string(text)


def rows(path):
    with open(path, encoding="utf-8") as f:
        lines = [l.rstrip("\n") for l in f if l.strip() and not l.startswith("#")]
    return lines[0].split("\t"), [l.split("\t") for l in lines[1:]]


def table(name):
    header, data = rows(os.path.join(HERE, name + ".tsv"))
    fields = SCHEMA[name]
    if header != [f for f, _ in fields]:
        sys.exit("%s.tsv: the columns must be %s" % (name, [f for f, _ in fields]))
    out = bytearray(struct.pack("<i", len(data)))
    for r in data:
        if len(r) != len(fields):
            sys.exit("%s.tsv: row %s has %d fields, not %d" % (name, r[0], len(r), len(fields)))
        for (field, kind), text in zip(fields, r):
            out += value(kind, text)
    return bytes(out)


def grid(lines, row, col):
    cells = [l.split() for l in lines]
    if len(cells) != row or any(len(c) != col for c in cells):
        sys.exit("Levels.txt: a %dx%d grid is wrong: %s" % (row, col, lines))
    return cells


def levels():
    """Blocks of 'key value' lines, one block a level; 'board', 'hwall' and 'vwall' take the lines
    after them (row lines; a cell of the board chains element ids with '+', 0 is empty)."""
    with open(os.path.join(HERE, "Levels.txt"), encoding="utf-8") as f:
        text = [l.rstrip() for l in f if not l.startswith("#")]
    blocks, cur = [], []
    for l in text + [""]:
        if l.strip():
            cur.append(l)
        elif cur:
            blocks.append(cur)
            cur = []
    out = bytearray(struct.pack("<i", len(blocks)))
    for b in blocks:
        kv, grids, i = {}, {}, 0
        while i < len(b):
            key, _, rest = b[i].strip().partition(" ")
            if key in ("board", "hwall", "vwall"):
                j = i + 1
                while j < len(b) and b[j][:1] in " 0123456789":
                    j += 1
                grids[key] = [x.strip() for x in b[i + 1:j]]
                i = j
            else:
                kv[key] = rest.strip()
                i += 1
        row, col = len(grids["board"]), len(grids["board"][0].split())
        out += struct.pack("<i", int(kv["level"])) + string(kv["name"])
        out += struct.pack("<iii", int(kv.get("rule", "0")), int(kv["step"]), int(kv["scene"]))
        goals = [g.split(":") for g in kv["goals"].split()]
        out += struct.pack("<i", len(goals)) + b"".join(struct.pack("<ii", int(g), int(n)) for g, n in goals)
        falls = kv["falls"].split()
        out += struct.pack("<i", len(falls)) + b"".join(struct.pack("<i", int(x)) for x in falls)
        out += struct.pack("<ii", row, col)
        for r in grid(grids["board"], row, col):
            for c in r:
                ids = [int(x) for x in c.split("+") if int(x) > 0]
                out += struct.pack("<i", len(ids)) + b"".join(struct.pack("<i", x) for x in ids)
        hwall = grids.get("hwall") or [" ".join(["0"] * col)] * row
        for r in grid(hwall, row, col):
            out += b"".join(struct.pack("<i", int(x)) for x in r)
        vwall = grids.get("vwall") or [" ".join(["0"] * (col + 1))] * row
        vrow, vcol = len(vwall), len(vwall[0].split())
        out += struct.pack("<ii", vrow, vcol)
        for r in grid(vwall, vrow, vcol):
            out += b"".join(struct.pack("<i", int(x)) for x in r)
    return bytes(out)


if __name__ == "__main__":
    for name in SCHEMA:
        with open(os.path.join(OUT, name + ".bytes"), "wb") as f:
            f.write(table(name))
    with open(os.path.join(OUT, "Level.bytes"), "wb") as f:
        f.write(levels())
    print("wrote %d tables and Level.bytes to %s" % (len(SCHEMA), OUT))

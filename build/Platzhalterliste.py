#!/usr/bin/env python3
"""Schreibt die Platzhalter-Listen (Schlüssel, Typ) aus den Designer-Dateien, deren .resx fehlt."""
import re, sys
def designer(pfade):
    out = []
    for p in pfade:
        s = open(p, encoding='utf-8').read()
        for typ, key in re.findall(r'\(\(?([A-Za-z.]+)\)\(?resources\.GetObject\("([^"]+)"\)', s):
            if typ.endswith('ImageListStreamer'):
                name = key.rsplit('.', 1)[0]
                n = len(re.findall(r'this\.' + re.escape(name) + r'\.Images\.SetKeyName\(', s)) or 1
                out.append(f'{key}\tImageListStreamer\t{n}')
            elif typ.endswith('Icon'):
                out.append(f'{key}\tIcon')
            elif typ.endswith('Image') or typ.endswith('Bitmap'):
                out.append(f'{key}\tImage')
            elif typ == 'bool':
                out.append(f'{key}\tBool')
            elif typ.endswith('ButtonPredefines'):
                out.append(f'{key}\tEnum:DevExpress.XtraEditors.Controls.ButtonPredefines,DEVEXPRESS:Combo')
    return out
def ressourcen(pfad):
    s = open(pfad, encoding='utf-8').read()
    out = []
    for typ, key in re.findall(r'public static (byte\[\]|System\.Drawing\.Bitmap|System\.Drawing\.Icon) \w+ \{\s*get \{\s*object obj = ResourceManager\.GetObject\("([^"]+)"', s):
        out.append(f'{key}\t' + {'byte[]': 'Bytes', 'System.Drawing.Bitmap': 'Image', 'System.Drawing.Icon': 'Icon'}[typ])
    return out
if __name__ == '__main__':
    art = sys.argv[1]
    zeilen = ressourcen(sys.argv[2]) if art == 'ressourcen' else designer(sys.argv[2:])
    print('\n'.join(zeilen))

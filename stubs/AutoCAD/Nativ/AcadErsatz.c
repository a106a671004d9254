/* Ersatz für die nativen Einsprünge, die der AutoCAD-Zusatz per P/Invoke ruft (acdb18.dll acutWcMatchEx,
   acad.exe acedTrans, user32.dll SetFocus/SetForegroundWindow). Eine Zeichnung des Ersatzes hat nur das
   Weltkoordinatensystem, ein Hauptfenster ohne Fensterverwaltung; CyraRia.dll.config lenkt die DLL-Namen
   hierher (dllmap/dllentry). */
#include <stdint.h>
#include <string.h>

typedef uint16_t zeichen; /* UTF-16 wie CharSet.Unicode unter Mono */

static zeichen klein(zeichen z)
{
  if (z >= 'A' && z <= 'Z') return (zeichen)(z + 32);
  if (z >= 0xC0 && z <= 0xDE && z != 0xD7) return (zeichen)(z + 32);
  return z;
}

static int gleich(zeichen a, zeichen b, int ohneGross)
{
  return ohneGross ? klein(a) == klein(b) : a == b;
}

static int istBuchstabe(zeichen z)
{
  return (z >= 'A' && z <= 'Z') || (z >= 'a' && z <= 'z') || (z >= 0xC0 && z <= 0x24F && z != 0xD7 && z != 0xF7);
}

/* Platzhalter wie bei AutoCAD: # Ziffer, @ Buchstabe, . weder Buchstabe noch Ziffer, * beliebig viele, ? ein Zeichen,
   ~ (am Anfang) verneint, [...] eines der Zeichen ([~...] keines), ` nimmt das nächste Zeichen wörtlich,
   Komma trennt Muster, von denen eines passen muss. p..pe ist ein Muster ohne Komma. */
static int passt(const zeichen *s, const zeichen *p, const zeichen *pe, int ohneGross)
{
  while (p < pe)
  {
    zeichen c = *p;
    if (c == '*')
    {
      while (p < pe && *p == '*') p++;
      if (p == pe) return 1;
      for (;; s++)
      {
        if (passt(s, p, pe, ohneGross)) return 1;
        if (*s == 0) return 0;
      }
    }
    if (*s == 0) return 0;
    if (c == '?') { }
    else if (c == '#') { if (!(*s >= '0' && *s <= '9')) return 0; }
    else if (c == '@') { if (!istBuchstabe(*s)) return 0; }
    else if (c == '.') { if ((*s >= '0' && *s <= '9') || istBuchstabe(*s)) return 0; }
    else if (c == '[')
    {
      const zeichen *q = p + 1;
      int nicht = 0, getroffen = 0;
      if (q < pe && *q == '~') { nicht = 1; q++; }
      while (q < pe && *q != ']')
      {
        if (q + 2 < pe && q[1] == '-' && q[2] != ']')
        {
          zeichen a = q[0], b = q[2], z = *s;
          if (ohneGross) { a = klein(a); b = klein(b); z = klein(z); }
          if (z >= a && z <= b) getroffen = 1;
          q += 3;
        }
        else
        {
          if (gleich(*q, *s, ohneGross)) getroffen = 1;
          q++;
        }
      }
      if (q == pe) return 0; /* keine schließende Klammer */
      if (getroffen == nicht) return 0;
      p = q;
    }
    else
    {
      if (c == '`' && p + 1 < pe) c = *++p;
      if (!gleich(c, *s, ohneGross)) return 0;
    }
    s++;
    p++;
  }
  return *s == 0;
}

int acutWcMatchEx(const zeichen *str, const zeichen *pat, int ignoreCase)
{
  if (str == 0 || pat == 0) return 0;
  const zeichen *anfang = pat;
  for (;;)
  {
    const zeichen *ende = anfang;
    while (*ende != 0 && !(*ende == ',' && (ende == anfang || ende[-1] != '`'))) ende++;
    const zeichen *p = anfang;
    int nicht = 0;
    if (p < ende && *p == '~' && p + 1 < ende) { nicht = 1; p++; }
    if (passt(str, p, ende, ignoreCase) != nicht) return 1;
    if (*ende == 0) return 0;
    anfang = ende + 1;
  }
}

/* Die Zeichnung des Ersatzes kennt nur das Weltkoordinatensystem: ein Punkt bleibt, wie er ist. */
int acedTrans(const double *point, void *fromRb, void *toRb, int disp, double *result)
{
  if (point == 0 || result == 0) return -5001; /* RTERROR */
  double p[3] = { point[0], point[1], point[2] };
  memcpy(result, p, sizeof p);
  return 5100; /* RTNORM */
}

/* Kein Fenstersystem: das Hauptfenster gilt als fokussiert. */
void *SetFocus(void *hWnd) { return hWnd; }
int SetForegroundWindow(void *hWnd) { return hWnd != 0; }

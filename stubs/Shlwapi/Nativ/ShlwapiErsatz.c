/* Ersatz für die Dateizuordnungen der Windows-Shell (shlwapi.dll AssocQueryStringW), die SYVELIO.Datei per P/Invoke
   fragt, welches Programm eine Dateiendung öffnet. Statt der Registry gilt die Liste Dateizuordnungen.txt neben dieser
   Bibliothek: je Zeile Endung, Programm und Anzeigename, durch Tabulatoren getrennt; # leitet eine Bemerkung ein.
   SYVELIO.dll.config lenkt shlwapi.dll hierher (dllmap). */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>

typedef uint16_t zeichen; /* UTF-16 wie CharSet.Unicode unter Mono */

#define S_OK 0u
#define S_FALSE 1u
#define E_POINTER 0x80004003u
#define E_INVALIDARG 0x80070057u
#define KEINE_ZUORDNUNG 0x80070483u /* HRESULT_FROM_WIN32(ERROR_NO_ASSOCIATION) */

enum { ASSOCSTR_EXECUTABLE = 2, ASSOCSTR_FRIENDLYAPPNAME = 4 };

/* Liest aus UTF-8 text bis zum Ende ein Zeichen nach UTF-16 (nur die Basisebene) und rückt text weiter. */
static zeichen naechstesZeichen(const unsigned char **text)
{
  const unsigned char *t = *text;
  zeichen z;
  if (t[0] < 0x80) { z = t[0]; t += 1; }
  else if ((t[0] & 0xE0) == 0xC0 && t[1]) { z = (zeichen)(((t[0] & 0x1F) << 6) | (t[1] & 0x3F)); t += 2; }
  else if ((t[0] & 0xF0) == 0xE0 && t[1] && t[2]) { z = (zeichen)(((t[0] & 0x0F) << 12) | ((t[1] & 0x3F) << 6) | (t[2] & 0x3F)); t += 3; }
  else { z = '?'; t += 1; }
  *text = t;
  return z;
}

/* Gleiche Endung, Groß- und Kleinschreibung der ASCII-Buchstaben wie unter Windows ohne Belang */
static int gleicheEndung(const char *endung, const zeichen *gefragt)
{
  const unsigned char *e = (const unsigned char *)endung;
  while (*e && *gefragt)
  {
    zeichen a = naechstesZeichen(&e), b = *gefragt++;
    if (a >= 'A' && a <= 'Z') a += 32;
    if (b >= 'A' && b <= 'Z') b += 32;
    if (a != b) return 0;
  }
  return *e == 0 && *gefragt == 0;
}

/* Sucht die Endung in der Liste und legt das verlangte Feld (1 Programm, 2 Anzeigename) in wert ab. */
static int nachschlagen(const zeichen *endung, int feld, char *wert, size_t groesse)
{
  Dl_info info;
  char pfad[4096];
  if (!dladdr((void *)nachschlagen, &info) || !info.dli_fname) return 0;
  const char *schraegstrich = strrchr(info.dli_fname, '/');
  size_t ordner = schraegstrich ? (size_t)(schraegstrich - info.dli_fname) + 1 : 0;
  if (ordner + sizeof "Dateizuordnungen.txt" > sizeof pfad) return 0;
  memcpy(pfad, info.dli_fname, ordner);
  strcpy(pfad + ordner, "Dateizuordnungen.txt");

  FILE *liste = fopen(pfad, "r");
  if (!liste) return 0;
  char zeile[4096];
  int gefunden = 0;
  while (!gefunden && fgets(zeile, sizeof zeile, liste))
  {
    zeile[strcspn(zeile, "\r\n")] = 0;
    if (zeile[0] == '#' || zeile[0] == 0) continue;
    char *felder[3] = { zeile, NULL, NULL };
    for (int i = 1; i < 3 && felder[i - 1]; i++)
    {
      felder[i] = strchr(felder[i - 1], '\t');
      if (felder[i]) *felder[i]++ = 0;
    }
    if (felder[feld] && gleicheEndung(felder[0], endung) && strlen(felder[feld]) < groesse)
    {
      strcpy(wert, felder[feld]);
      gefunden = 1;
    }
  }
  fclose(liste);
  return gefunden;
}

/* Wie unter Windows: ohne Puffer S_FALSE und in *pcchOut die nötige Länge samt Endnull; mit zu kleinem Puffer
   E_POINTER; sonst S_OK und der Text. Die Endung wird mit Punkt erwartet (".xls"). */
uint32_t AssocQueryStringW(uint32_t flags, int32_t str, const zeichen *pszAssoc, const zeichen *pszExtra,
                           zeichen *pszOut, uint32_t *pcchOut)
{
  char wert[4096];
  zeichen text[4096];
  uint32_t laenge = 0;
  if (pszAssoc == NULL || pcchOut == NULL) return E_INVALIDARG;
  if ((str != ASSOCSTR_EXECUTABLE && str != ASSOCSTR_FRIENDLYAPPNAME)
      || !nachschlagen(pszAssoc, str == ASSOCSTR_EXECUTABLE ? 1 : 2, wert, sizeof wert))
    return KEINE_ZUORDNUNG;
  for (const unsigned char *w = (const unsigned char *)wert; *w; ) text[laenge++] = naechstesZeichen(&w);
  text[laenge++] = 0;
  if (pszOut == NULL)
  {
    *pcchOut = laenge;
    return S_FALSE;
  }
  if (*pcchOut < laenge)
  {
    *pcchOut = laenge;
    return E_POINTER;
  }
  memcpy(pszOut, text, laenge * sizeof(zeichen));
  *pcchOut = laenge;
  return S_OK;
}

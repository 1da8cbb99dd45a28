/* Stand-in for kernel32's profile-string calls (GetPrivateProfileStringW, WritePrivateProfileString)
   as 002's Ini.IniFile uses them under Mono: strings arrive as UTF-8 char* (Mono marshals
   CharSet.Auto and the StringBuilder buffer as UTF-8), paths may hold Windows backslashes.
   Sections and keys match case-insensitively; a missing file, section or key gives the default;
   writing creates the file, replaces an existing key or adds it to its section (or a new section). */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static FILE *open_path(const char *path, const char *mode)
{
    char buf[4096];
    size_t i;
    for (i = 0; path[i] && i < sizeof buf - 1; i++)
        buf[i] = path[i] == '\\' ? '/' : path[i];
    buf[i] = 0;
    return fopen(buf, mode);
}

static char *load(const char *path, long *len)
{
    FILE *f = open_path(path, "rb");
    char *buf;
    *len = 0;
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    *len = ftell(f);
    fseek(f, 0, SEEK_SET);
    buf = malloc(*len + 1);
    *len = (long)fread(buf, 1, *len, f);
    buf[*len] = 0;
    fclose(f);
    return buf;
}

static int blank(char c) { return c == ' ' || c == '\t' || c == '\r'; }

/* Trims [*s, *e) and compares it with name, ignoring case. */
static int same(const char *s, const char *e, const char *name)
{
    while (s < e && blank(*s)) s++;
    while (e > s && blank(e[-1])) e--;
    return (size_t)(e - s) == strlen(name) && strncasecmp(s, name, e - s) == 0;
}

/* Returns 0 when the section is missing, 1 when only the key is, 2 when both are found.
   key line: [*ks, *ke); trimmed value: [*vs, *ve); *ins: end of the section's last non-blank line. */
static int find(const char *buf, long len, const char *sec, const char *key,
                long *ks, long *ke, long *vs, long *ve, long *ins)
{
    int found = 0, in = 0;
    long p = 0;
    while (buf && p < len) {
        long e = p, next, q = p;
        while (e < len && buf[e] != '\n') e++;
        next = e < len ? e + 1 : e;
        while (q < e && blank(buf[q])) q++;
        if (q < e && buf[q] == '[') {
            const char *close = memchr(buf + q, ']', e - q);
            in = close && same(buf + q + 1, close, sec);
            if (in) { found = 1; *ins = next; }
        } else if (in && q < e) {
            const char *eq = memchr(buf + q, '=', e - q);
            *ins = next;
            if (eq && same(buf + q, eq, key)) {
                *ks = p; *ke = next;
                *vs = eq + 1 - buf; *ve = e;
                while (*vs < *ve && blank(buf[*vs])) (*vs)++;
                while (*ve > *vs && blank(buf[*ve - 1])) (*ve)--;
                return 2;
            }
        }
        p = next;
    }
    return found;
}

int GetPrivateProfileStringW(const char *section, const char *key, const char *def,
                             char *ret, int size, const char *file)
{
    long len, ks, ke, vs = 0, ve = 0, ins, n;
    char *buf = load(file, &len);
    const char *value = def ? def : "";
    if (find(buf, len, section, key, &ks, &ke, &vs, &ve, &ins) == 2)
        value = buf + vs;
    else
        vs = 0, ve = (long)strlen(value);
    n = ve - vs;
    if (size <= 0) { free(buf); return 0; }
    if (n > size - 1) {
        n = size - 1;
        while (n > 0 && ((unsigned char)value[n] & 0xC0) == 0x80) n--; /* keep UTF-8 characters whole */
    }
    memcpy(ret, value, n);
    ret[n] = 0;
    free(buf);
    return (int)n;
}

long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *file)
{
    long len, ks, ke, vs, ve, ins = 0;
    char *buf = load(file, &len);
    int state = find(buf, len, section, key, &ks, &ke, &vs, &ve, &ins);
    FILE *f = open_path(file, "wb");
    if (!f) { free(buf); return 0; }
    if (state == 2) {
        fwrite(buf, 1, ks, f);
        fprintf(f, "%s=%s\r\n", key, val);
        fwrite(buf + ke, 1, len - ke, f);
    } else if (state == 1) {
        fwrite(buf, 1, ins, f);
        fprintf(f, "%s%s=%s\r\n", ins > 0 && buf[ins - 1] != '\n' ? "\r\n" : "", key, val);
        fwrite(buf + ins, 1, len - ins, f);
    } else {
        if (len) fwrite(buf, 1, len, f);
        fprintf(f, "%s[%s]\r\n%s=%s\r\n", len > 0 && buf[len - 1] != '\n' ? "\r\n" : "", section, key, val);
    }
    fclose(f);
    free(buf);
    return 1;
}

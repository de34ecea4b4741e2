/*
 * Stand-in for the private-profile (INI) reads of kernel32.dll, which Mono does not have.
 * Built by notifierlib.csproj into libkernel32.so next to notifierlib.dll, where Mono finds it
 * for DllImport("kernel32"). It really reads the file, with Windows' rules: UTF-16 buffers,
 * section and key names matched in any letter case, keys and values trimmed, ';' comment lines,
 * return counts and truncation as Windows gives them. The file may be UTF-8 (with or without a
 * BOM) or UTF-16LE with a BOM.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef unsigned short WCHAR;

typedef struct { const WCHAR *s; int n; } span;

typedef struct { span name; span value; int has_value; int section; } entry;

typedef struct { WCHAR *text; entry *entries; int count; } profile;

/* UTF-16 path to UTF-8 for fopen. */
static char *path_to_utf8(const WCHAR *path)
{
    size_t n = 0, i = 0;
    while (path[n]) n++;
    char *out = malloc(n * 3 + 1), *p = out;
    for (i = 0; i < n; i++) {
        unsigned c = path[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n) {
            c = 0x10000 + ((c - 0xD800) << 10) + (path[++i] - 0xDC00);
            *p++ = 0xF0 | (c >> 18); *p++ = 0x80 | ((c >> 12) & 0x3F);
            *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F);
        } else if (c < 0x80) *p++ = c;
        else if (c < 0x800) { *p++ = 0xC0 | (c >> 6); *p++ = 0x80 | (c & 0x3F); }
        else { *p++ = 0xE0 | (c >> 12); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0;
    return out;
}

/* The whole file as UTF-16, NULL when it cannot be read. */
static WCHAR *read_text(const WCHAR *path, int *len)
{
    char *name = path_to_utf8(path);
    FILE *f = fopen(name, "rb");
    free(name);
    if (!f) return NULL;
    size_t cap = 4096, n = 0, r;
    unsigned char *raw = malloc(cap);
    while ((r = fread(raw + n, 1, cap - n, f)) > 0) {
        n += r;
        if (n == cap) raw = realloc(raw, cap *= 2);
    }
    fclose(f);
    WCHAR *text = malloc((n + 1) * sizeof(WCHAR));
    int out = 0;
    size_t i = 0;
    if (n >= 2 && raw[0] == 0xFF && raw[1] == 0xFE) {
        for (i = 2; i + 1 < n; i += 2) text[out++] = raw[i] | (raw[i + 1] << 8);
    } else {
        if (n >= 3 && raw[0] == 0xEF && raw[1] == 0xBB && raw[2] == 0xBF) i = 3;
        while (i < n) {
            unsigned c = raw[i++];
            int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
            if (more) c &= 0x3F >> more;
            while (more-- > 0 && i < n) c = (c << 6) | (raw[i++] & 0x3F);
            if (c >= 0x10000) {
                c -= 0x10000;
                text[out++] = 0xD800 + (c >> 10);
                c = 0xDC00 + (c & 0x3FF);
            }
            text[out++] = c;
        }
    }
    free(raw);
    *len = out;
    return text;
}

static int is_blank(WCHAR c) { return c == ' ' || c == '\t' || c == '\r'; }

static span trim(const WCHAR *s, int n)
{
    while (n > 0 && is_blank(*s)) { s++; n--; }
    while (n > 0 && is_blank(s[n - 1])) n--;
    span r = { s, n };
    return r;
}

static WCHAR fold(WCHAR c) { return (c >= 'A' && c <= 'Z') ? c + 32 : c; }

/* A span against a null-terminated name, in any letter case. */
static int same(span a, const WCHAR *b)
{
    int i;
    for (i = 0; i < a.n; i++) if (!b[i] || fold(a.s[i]) != fold(b[i])) return 0;
    return b[a.n] == 0;
}

/* Sections (section = 1, name only) and their key lines, in file order. */
static int load(const WCHAR *path, profile *p)
{
    int len, start = 0, i, cap = 64;
    p->text = read_text(path, &len);
    if (!p->text) return 0;
    p->entries = malloc(cap * sizeof(entry));
    p->count = 0;
    for (i = 0; i <= len; i++) {
        if (i < len && p->text[i] != '\n') continue;
        span line = trim(p->text + start, i - start);
        start = i + 1;
        if (line.n == 0 || line.s[0] == ';') continue;
        if (p->count == cap) p->entries = realloc(p->entries, (cap *= 2) * sizeof(entry));
        entry *e = &p->entries[p->count];
        memset(e, 0, sizeof(entry));
        if (line.s[0] == '[') {
            int end = 1;
            while (end < line.n && line.s[end] != ']') end++;
            e->section = 1;
            e->name = trim(line.s + 1, end - 1);
        } else {
            int eq = 0;
            while (eq < line.n && line.s[eq] != '=') eq++;
            e->name = trim(line.s, eq);
            if (eq < line.n) {
                e->has_value = 1;
                e->value = trim(line.s + eq + 1, line.n - eq - 1);
            }
        }
        p->count++;
    }
    return 1;
}

static void unload(profile *p)
{
    free(p->text);
    free(p->entries);
}

/* Index of the first entry after the section header, -1 when there is no such section. */
static int find_section(profile *p, const WCHAR *section)
{
    int i;
    for (i = 0; i < p->count; i++)
        if (p->entries[i].section && same(p->entries[i].name, section)) return i + 1;
    return -1;
}

/* A growing list of null-terminated strings. */
typedef struct { WCHAR *s; int n, cap; } list;

static void add(list *l, const WCHAR *s, int n)
{
    if (l->n + n + 2 > l->cap) l->s = realloc(l->s, (l->cap = (l->n + n + 2) * 2) * sizeof(WCHAR));
    memcpy(l->s + l->n, s, n * sizeof(WCHAR));
    l->n += n;
    l->s[l->n++] = 0;
}

/* Copies a double-null list: the count without the final null, or size - 2 when cut short. */
static unsigned put_list(list *l, WCHAR *buf, unsigned size)
{
    unsigned r;
    if (size == 0) { free(l->s); return 0; }
    if (size == 1) { buf[0] = 0; free(l->s); return 0; }
    if ((unsigned)l->n + 1 <= size) {
        if (l->n) memcpy(buf, l->s, l->n * sizeof(WCHAR));
        buf[l->n] = 0;
        if (l->n == 0) buf[1] = 0;
        r = l->n;
    } else {
        memcpy(buf, l->s, (size - 2) * sizeof(WCHAR));
        buf[size - 2] = 0;
        buf[size - 1] = 0;
        r = size - 2;
    }
    free(l->s);
    return r;
}

/* Copies one string: the count without the null, cut to size - 1. */
static unsigned put_value(span v, WCHAR *buf, unsigned size)
{
    unsigned n = v.n;
    if (size == 0) return 0;
    if (n > size - 1) n = size - 1;
    memcpy(buf, v.s, n * sizeof(WCHAR));
    buf[n] = 0;
    return n;
}

unsigned GetPrivateProfileSectionNamesW(WCHAR *buf, unsigned size, const WCHAR *file)
{
    profile p;
    list l = { 0 };
    int i;
    if (load(file, &p)) {
        for (i = 0; i < p.count; i++)
            if (p.entries[i].section) add(&l, p.entries[i].name.s, p.entries[i].name.n);
        unload(&p);
    }
    return put_list(&l, buf, size);
}

unsigned GetPrivateProfileSectionW(const WCHAR *section, WCHAR *buf, unsigned size, const WCHAR *file)
{
    profile p;
    list l = { 0 };
    int i;
    if (load(file, &p)) {
        for (i = find_section(&p, section); i >= 0 && i < p.count && !p.entries[i].section; i++) {
            entry *e = &p.entries[i];
            int n = e->has_value ? (int)(e->value.s + e->value.n - e->name.s) : e->name.n;
            /* "key = value" comes back as "key=value". */
            WCHAR *line = malloc((n + 1) * sizeof(WCHAR));
            int k = e->name.n;
            memcpy(line, e->name.s, k * sizeof(WCHAR));
            if (e->has_value) {
                line[k++] = '=';
                memcpy(line + k, e->value.s, e->value.n * sizeof(WCHAR));
                k += e->value.n;
            }
            add(&l, line, k);
            free(line);
        }
        unload(&p);
    }
    return put_list(&l, buf, size);
}

unsigned GetPrivateProfileStringW(const WCHAR *section, const WCHAR *key, const WCHAR *def,
                                  WCHAR *buf, unsigned size, const WCHAR *file)
{
    profile p;
    int i, loaded;
    if (!section) return GetPrivateProfileSectionNamesW(buf, size, file);
    loaded = load(file, &p);
    if (!key) {
        list l = { 0 };
        for (i = loaded ? find_section(&p, section) : -1; i >= 0 && i < p.count && !p.entries[i].section; i++)
            add(&l, p.entries[i].name.s, p.entries[i].name.n);
        if (loaded) unload(&p);
        return put_list(&l, buf, size);
    }
    for (i = loaded ? find_section(&p, section) : -1; i >= 0 && i < p.count && !p.entries[i].section; i++) {
        entry *e = &p.entries[i];
        if (same(e->name, key)) {
            span v = e->has_value ? e->value : e->name;
            unsigned r;
            if (!e->has_value) v.n = 0;
            /* A value in matching quotes loses them. */
            if (v.n >= 2 && (v.s[0] == '"' || v.s[0] == '\'') && v.s[v.n - 1] == v.s[0]) { v.s++; v.n -= 2; }
            r = put_value(v, buf, size);
            unload(&p);
            return r;
        }
    }
    if (loaded) unload(&p);
    {
        span d = { def, 0 };
        static const WCHAR empty[1] = { 0 };
        if (!def) d.s = empty;
        while (d.s[d.n]) d.n++;
        while (d.n > 0 && d.s[d.n - 1] == ' ') d.n--;
        return put_value(d, buf, size);
    }
}

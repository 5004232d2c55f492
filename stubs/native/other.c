/*
 * Stand-in under Mono on Linux for the rest of the Windows API the code calls (gdi32, winmm,
 * version, shell32, comctl32), and for the product family's own native DLLs that can't be had
 * (MouseHooker, CommonLocalization, AviConverter, DXScreenShot). Bitmaps, device contexts and
 * the copies that capture the screen, pens, lines and mapping modes are in gdi32.c, the rich-edit
 * control's drawing in richedit.c. The rest does the plainest thing that lets the code run.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef int BOOL;
typedef uint32_t DWORD;

/* gdi32 */
int GetDeviceCaps(void *dc, int index)
{
    switch (index) {
    case 12: return 32; /* BITSPIXEL */
    case 88: case 90: return 96; /* LOGPIXELSX, LOGPIXELSY */
    default: return 0;
    }
}

/* winmm: no media control interface; a command succeeds and answers an empty string. */
int64_t timeGetTime(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return (uint32_t)(t.tv_sec * 1000 + t.tv_nsec / 1000000);
}
int mciSendString(const char *command, char *ret, int size, void *callback)
{
    if (ret && size > 0) *ret = 0;
    return 0;
}

/* version, shell32, comctl32: files carry no version resources or shell icons here. */
int GetFileVersionInfoSize(const char *file, int *handle) { return 0; }
int GetFileVersionInfo(const char *file, int handle, int len, void *data) { return 0; }
int VerQueryValue(void *block, const char *sub, void *buf, int *len) { return 0; }
DWORD SHGetFileInfo(const char *path, DWORD attrs, void *info, int size, DWORD flags) { return 0; }
int SHGetImageList(int list, void *iid, void **ppv) { *ppv = NULL; return 0x80004005; } /* E_FAIL */
void *ImageList_GetIcon(void *list, int i, int flags) { return NULL; }

/* MouseHooker: hides and shows the mouse cursor while a capture is taken. */
void DisableCursor(void) {}
BOOL EnableCursor(void) { return 1; }

/* CommonLocalization: tells the family's other programs the drawing tool's window. */
void UpdateDrawingToolProcessInfo(void *window) {}

/* DXScreenShot: no video decoder here, so no frame. */
int64_t DXGetScreenShot(const uint16_t *file, void **data, int64_t *len, int64_t *w, int64_t *h) { return 0x80004005; }
void ReleaseArray(void *data) {}

/* AviConverter: joins the recorded segments (the mask's %d counts 0, 1, ... while the files are
 * there) into one AVI, with the WAV's sound as a second, PCM stream. The segments are the AVI files
 * that the recorder writes, one uncompressed video stream each: their headers are read, their
 * frames copied in order, the sound interleaved a frame's share at a time, and an idx1 index
 * written. The program's paths are Windows paths: a backslash is taken as the separator. */
typedef struct { double percent; } AviConverter;
void *CreateAviConverter(void) { return calloc(1, sizeof(AviConverter)); }
int FreeAviConverter(AviConverter *c) { free(c); return 0; }
double GetConvertionPercent(AviConverter *c) { return c ? c->percent : 0; }

static void utf8(const uint16_t *s, char *out, size_t size) /* UTF-16 to UTF-8 */
{
    size_t n = 0;
    for (; s && *s && n + 4 < size; s++) {
        uint32_t c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000) c = 0x10000 + ((c - 0xD800) << 10) + (*++s - 0xDC00);
        if (c < 0x80) out[n++] = c;
        else if (c < 0x800) { out[n++] = 0xC0 | c >> 6; out[n++] = 0x80 | (c & 63); }
        else if (c < 0x10000) { out[n++] = 0xE0 | c >> 12; out[n++] = 0x80 | (c >> 6 & 63); out[n++] = 0x80 | (c & 63); }
        else { out[n++] = 0xF0 | c >> 18; out[n++] = 0x80 | (c >> 12 & 63); out[n++] = 0x80 | (c >> 6 & 63); out[n++] = 0x80 | (c & 63); }
    }
    out[n] = 0;
}

static uint32_t get32(const unsigned char *p) { return p[0] | p[1] << 8 | p[2] << 16 | (uint32_t)p[3] << 24; }
static void put32(FILE *f, uint32_t v) { unsigned char b[4] = { v, v >> 8, v >> 16, v >> 24 }; fwrite(b, 1, 4, f); }
static void tag(FILE *f, const char *t, uint32_t size) { fwrite(t, 1, 4, f); put32(f, size); }
static void windows_path(char *p) { for (; *p; p++) if (*p == '\\') *p = '/'; }

/* Finds the next chunk at or after *pos in [*pos, end) of f whose id (or, for a LIST, list type)
 * is id; descends into LISTs. Returns its size and leaves *pos at its data. */
static long find_chunk(FILE *f, long *pos, long end, const char *id)
{
    unsigned char h[12];
    while (*pos + 8 <= end && fseek(f, *pos, SEEK_SET) == 0 && fread(h, 1, 12, f) >= 8) {
        uint32_t size = get32(h + 4);
        if (!memcmp(h, "LIST", 4) || !memcmp(h, "RIFF", 4)) {
            if (!memcmp(h + 8, id, 4)) { *pos += 12; return size - 4; }
            *pos += 12;
            continue;
        }
        if (!memcmp(h, id, 4)) { *pos += 8; fseek(f, *pos, SEEK_SET); return size; }
        *pos += 8 + size + (size & 1);
    }
    return -1;
}

typedef struct { char id[4]; uint32_t flags, offset, size; } IndexEntry;

int StartConvertion(AviConverter *c, const uint16_t *videoMask, const uint16_t *audio, const uint16_t *output)
{
    char mask[4096], out[4096], wav[4096], name[4200], buf[65536];
    unsigned char avih[56], vstrh[56], vstrf[1064], wfx[18] = { 0 };
    long vstrfSize = 0, wavData = -1, wavPos = 0, wavLeft = 0, frames = 0, count = 0, cap = 1024;
    IndexEntry *index = malloc(cap * sizeof *index);
    FILE *dst, *src, *snd = NULL;
    utf8(videoMask, mask, sizeof mask); windows_path(mask);
    utf8(output, out, sizeof out); windows_path(out);
    utf8(audio, wav, sizeof wav); windows_path(wav);
    char *d = strstr(mask, "%d");
    if (!d || strchr(d + 2, '%') || !index) { free(index); return -1; }

    /* the first segment's headers */
    snprintf(name, sizeof name, mask, 0);
    if (!(src = fopen(name, "rb"))) { free(index); return -1; }
    long pos = 0, end = 1L << 30, n;
    if ((n = find_chunk(src, &pos, end, "avih")) < 56 || fread(avih, 1, 56, src) != 56 || (pos += n, 0)
        || (n = find_chunk(src, &pos, end, "strh")) < 56 || fread(vstrh, 1, 56, src) != 56 || memcmp(vstrh, "vids", 4)
        || (pos += n, (vstrfSize = find_chunk(src, &pos, end, "strf")) <= 0) || vstrfSize > (long)sizeof vstrf
        || fread(vstrf, 1, vstrfSize, src) != (size_t)vstrfSize) { fclose(src); free(index); return -1; }
    fclose(src);
    uint32_t usPerFrame = get32(avih);

    /* the sound: WAV fmt and data */
    if (*wav && (snd = fopen(wav, "rb"))) {
        long p = 12;
        if (find_chunk(snd, &p, 1L << 30, "fmt ") >= 16 && fread(wfx, 1, 16, snd) == 16 && get32(wfx + 8) && (p = 12, wavLeft = find_chunk(snd, &p, 1L << 31, "data")) > 0)
            wavData = wavPos = p;
        else { fclose(snd); snd = NULL; }
    }
    unsigned blockAlign = wfx[12] | wfx[13] << 8, perFrame = 0;
    if (snd) { perFrame = (unsigned)((double)get32(wfx + 8) * usPerFrame / 1e6); perFrame -= blockAlign ? perFrame % blockAlign : 0; }
    if (snd && !perFrame) perFrame = blockAlign ? blockAlign : 1;

    if (!(dst = fopen(out, "wb"))) { if (snd) fclose(snd); free(index); return -1; }
    int streams = snd ? 2 : 1;
    long hdrl = 4 + 64 + 12 + 64 + 8 + vstrfSize + (snd ? 12 + 64 + 8 + 18 : 0);
    tag(dst, "RIFF", 0); fwrite("AVI ", 1, 4, dst);
    tag(dst, "LIST", hdrl); fwrite("hdrl", 1, 4, dst);
    long avihAt = ftell(dst) + 8;
    tag(dst, "avih", 56); fwrite(avih, 1, 56, dst);
    tag(dst, "LIST", 4 + 64 + 8 + vstrfSize); fwrite("strl", 1, 4, dst);
    long vstrhAt = ftell(dst) + 8;
    tag(dst, "strh", 56); fwrite(vstrh, 1, 56, dst);
    tag(dst, "strf", vstrfSize); fwrite(vstrf, 1, vstrfSize, dst);
    long astrhAt = 0;
    if (snd) {
        unsigned char astrh[56] = { 'a', 'u', 'd', 's' };
        memcpy(astrh + 20, wfx + 12, 2);  /* dwScale: the block size */
        memcpy(astrh + 24, wfx + 8, 4);   /* dwRate: bytes a second */
        memset(astrh + 40, 0xFF, 4);      /* dwQuality: default */
        memcpy(astrh + 44, wfx + 12, 2);  /* dwSampleSize */
        tag(dst, "LIST", 4 + 64 + 8 + 18); fwrite("strl", 1, 4, dst);
        astrhAt = ftell(dst) + 8;
        tag(dst, "strh", 56); fwrite(astrh, 1, 56, dst);
        tag(dst, "strf", 18); fwrite(wfx, 1, 18, dst);
    }
    long moviAt = ftell(dst);
    tag(dst, "LIST", 0); fwrite("movi", 1, 4, dst);

    /* each segment's video chunks (stream 00), a frame's sound after each */
    for (int seg = 0;; seg++) {
        snprintf(name, sizeof name, mask, seg);
        if (!(src = fopen(name, "rb"))) break;
        long p = 0, size;
        fseek(src, 0, SEEK_END); end = ftell(src);
        if ((size = find_chunk(src, &p, end, "movi")) < 0) { fclose(src); continue; }
        end = p + size;
        while (p + 8 <= end && fseek(src, p, SEEK_SET) == 0 && fread(buf, 1, 8, src) == 8) {
            uint32_t n8 = get32((unsigned char *)buf + 4);
            long next = p + 8 + n8 + (n8 & 1);
            int video = buf[0] == '0' && buf[1] == '0' && buf[2] == 'd';
            for (int pass = 0; video && pass < 1 + (snd != NULL); pass++) {
                uint32_t len = pass ? (uint32_t)(wavLeft < (long)perFrame ? wavLeft : perFrame) : n8;
                if (pass && !len) break;
                if (count == cap && !(index = realloc(index, (cap *= 2) * sizeof *index))) { fclose(src); fclose(dst); return -1; }
                memcpy(index[count].id, pass ? "01wb" : buf, 4);
                index[count].flags = pass ? 0 : 0x10;
                index[count].offset = ftell(dst) - moviAt - 8;
                index[count++].size = len;
                fwrite(index[count - 1].id, 1, 4, dst); put32(dst, len);
                FILE *from = pass ? snd : src;
                if (pass) fseek(snd, wavPos, SEEK_SET);
                for (uint32_t left = len; left > 0;) {
                    size_t r = fread(buf, 1, left < sizeof buf ? left : sizeof buf, from);
                    if (!r) { memset(buf, 0, sizeof buf); r = left < sizeof buf ? left : sizeof buf; }
                    fwrite(buf, 1, r, dst);
                    left -= r;
                }
                if (len & 1) fputc(0, dst);
                if (pass) { wavPos += len; wavLeft -= len; } else frames++;
            }
            p = next;
        }
        fclose(src);
        c->percent = 0.9 * (seg + 1) / (seg + 2);
    }
    /* the rest of the sound */
    for (; snd && wavLeft > 0;) {
        uint32_t len = wavLeft < 65536 ? wavLeft : 65536 - 65536 % (blockAlign ? blockAlign : 1);
        fseek(snd, wavPos, SEEK_SET);
        size_t r = fread(buf, 1, len, snd);
        if (!r) break;
        if (count == cap && !(index = realloc(index, (cap *= 2) * sizeof *index))) { fclose(dst); return -1; }
        memcpy(index[count].id, "01wb", 4);
        index[count].flags = 0;
        index[count].offset = ftell(dst) - moviAt - 8;
        index[count++].size = r;
        tag(dst, "01wb", r); fwrite(buf, 1, r, dst);
        if (r & 1) fputc(0, dst);
        wavPos += r; wavLeft -= r;
    }
    long moviEnd = ftell(dst);
    tag(dst, "idx1", count * 16);
    for (long i = 0; i < count; i++) { fwrite(index[i].id, 1, 4, dst); put32(dst, index[i].flags); put32(dst, index[i].offset); put32(dst, index[i].size); }
    long fileEnd = ftell(dst);
    long soundBytes = snd ? wavPos - wavData : 0;
    fseek(dst, 4, SEEK_SET); put32(dst, fileEnd - 8);
    fseek(dst, moviAt + 4, SEEK_SET); put32(dst, moviEnd - moviAt - 8);
    fseek(dst, avihAt + 12, SEEK_SET); put32(dst, get32(avih + 12) | 0x10); put32(dst, frames); /* AVIF_HASINDEX, frames */
    fseek(dst, avihAt + 24, SEEK_SET); put32(dst, streams);
    fseek(dst, vstrhAt + 32, SEEK_SET); put32(dst, frames);
    if (snd) { fseek(dst, astrhAt + 32, SEEK_SET); put32(dst, blockAlign ? soundBytes / blockAlign : soundBytes); fclose(snd); }
    fclose(dst);
    free(index);
    c->percent = 1.0;
    return 0;
}

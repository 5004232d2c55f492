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

/* AviConverter: joins the recorded segments and the sound into one AVI. No muxer can be had:
 * the first segment (mask %d = 0) is copied to the output, as the WMV path does. */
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

int StartConvertion(AviConverter *c, const uint16_t *videoMask, const uint16_t *audio, const uint16_t *output)
{
    char mask[4096], out[4096], buf[65536];
    size_t n;
    utf8(videoMask, mask, sizeof mask);
    utf8(output, out, sizeof out);
    char *d = strstr(mask, "%d");
    if (d) { *d = '0'; memmove(d + 1, d + 2, strlen(d + 2) + 1); }
    FILE *src = fopen(mask, "rb"), *dst = src ? fopen(out, "wb") : NULL;
    if (!dst) { if (src) fclose(src); return -1; }
    while ((n = fread(buf, 1, sizeof buf, src)) > 0) fwrite(buf, 1, n, dst);
    fclose(src);
    fclose(dst);
    c->percent = 1.0;
    return 0;
}

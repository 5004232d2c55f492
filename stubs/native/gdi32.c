/*
 * Stand-in under Mono on Linux for the GDI device contexts and bitmaps that screen capture uses
 * (gdi32, and user32's GetWindowDC, ReleaseDC and FillRect). Under Mono an HBITMAP is a libgdiplus
 * bitmap, which Image.FromHbitmap copies, so a bitmap here is one. A memory DC holds the bitmap
 * selected into it; a window DC names an X window, and BitBlt from it copies what the X display
 * shows there. Pixels off the screen keep what the bitmap held.
 */
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>

typedef int BOOL;
typedef uint32_t DWORD;
typedef struct { int x, y; } POINT;
typedef struct { int left, top, right, bottom; } RECT;
typedef struct { int32_t size, width, height; int16_t planes, bitCount; } BITMAPINFOHEADER;

/* libgdiplus, as Mono loads it */
typedef struct { int x, y, w, h; } GpRect;
typedef struct { uint32_t w, h; int32_t stride, format; uint8_t *scan0; uintptr_t reserved, spare[7]; } BitmapData; /* spare: room should libgdiplus fill more */
enum { ARGB32 = 0x26200A };
int GdiplusStartup(uintptr_t *token, const void *input, void *output);
int GdipCreateBitmapFromScan0(int w, int h, int stride, int format, void *scan0, void **bitmap);
int GdipGetImageWidth(void *image, unsigned *w);
int GdipGetImageHeight(void *image, unsigned *h);
int GdipBitmapLockBits(void *bitmap, const GpRect *rect, unsigned flags, int format, BitmapData *data);
int GdipBitmapUnlockBits(void *bitmap, BitmapData *data);
int GdipDisposeImage(void *image);

/* user32.c's X connection, and its window-to-screen mapping */
Display *x_begin(void);
void x_end(void);
BOOL ClientToScreen(void *h, POINT *p);

/* Every object made here, so that a handle from elsewhere is never taken for one. A bitmap's
 * handle is its libgdiplus bitmap; a DC's or a brush's is the Obj itself. */
typedef struct Obj { struct Obj *next; char kind; uintptr_t window; void *bitmap; uint32_t argb; } Obj;
static Obj *objects;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static Obj *add(char kind)
{
    Obj *o = calloc(1, sizeof *o);
    o->kind = kind;
    pthread_mutex_lock(&lock);
    o->next = objects;
    objects = o;
    pthread_mutex_unlock(&lock);
    return o;
}

/* The object of kind (any with 0) that h names, taken out of the list with unlink. */
static Obj *find(void *h, char kind, int unlink)
{
    Obj **p, *o = NULL;
    pthread_mutex_lock(&lock);
    for (p = &objects; h && *p; p = &(*p)->next)
        if (((*p)->kind == 'm' ? (*p)->bitmap : (void *)*p) == h && (!kind || (*p)->kind == kind)) {
            o = *p;
            if (unlink) *p = o->next;
            break;
        }
    pthread_mutex_unlock(&lock);
    return o;
}

/* The pixels of a bitmap, as rows of ARGB words, until GdipBitmapUnlockBits. */
static uint32_t *pixels(void *bitmap, BitmapData *d)
{
    GpRect r = { 0, 0, 0, 0 };
    if (!bitmap) return NULL;
    GdipGetImageWidth(bitmap, (unsigned *)&r.w);
    GdipGetImageHeight(bitmap, (unsigned *)&r.h);
    return GdipBitmapLockBits(bitmap, &r, 3, ARGB32, d) ? NULL : (uint32_t *)d->scan0;
}
#define AT(d, px, x, y) (px)[(y) * ((d).stride / 4) + (x)]

void *CreateCompatibleDC(void *dc) { return add('d'); }
void *GetWindowDC(void *h) { Obj *c = add('d'); c->window = (uintptr_t)h; return c; }
BOOL DeleteDC(void *dc) { Obj *c = find(dc, 'd', 1); free(c); return c != NULL; }
int ReleaseDC(void *h, void *dc) { return DeleteDC(dc); }

void *CreateCompatibleBitmap(void *dc, int w, int h)
{
    static uintptr_t token;
    struct { uint32_t version; void *callback; BOOL noThread, noCodecs; } input = { 1, NULL, 0, 0 };
    void *b = NULL;
    /* Mono starts libgdiplus once System.Drawing is used; only a program that has not is started here. */
    if (GdipCreateBitmapFromScan0(w, h, 0, ARGB32, NULL, &b) && !token && !GdiplusStartup(&token, &input, NULL))
        GdipCreateBitmapFromScan0(w, h, 0, ARGB32, NULL, &b);
    if (b) add('m')->bitmap = b;
    return b;
}

/* COLORREF is 0x00BBGGRR */
void *CreateSolidBrush(int64_t color)
{
    Obj *b = add('b');
    b->argb = 0xFF000000 | (color & 0xFF) << 16 | (color & 0xFF00) | (color >> 16 & 0xFF);
    return b;
}

/* A bitmap made here (or none) replaces the DC's; other objects draw nothing and change nothing. */
void *SelectObject(void *dc, void *obj)
{
    Obj *c = find(dc, 'd', 0);
    void *old;
    if (!c || (obj && !find(obj, 'm', 0))) return obj;
    old = c->bitmap;
    c->bitmap = obj;
    return old;
}

int DeleteObject(void *obj)
{
    Obj *o = find(obj, 0, 1);
    if (o && o->kind == 'm') GdipDisposeImage(o->bitmap);
    free(o);
    return o != NULL;
}

int FillRect(void *dc, const RECT *r, void *brush)
{
    Obj *c = find(dc, 'd', 0), *b = find(brush, 'b', 0);
    BitmapData d;
    uint32_t *px = c && b ? pixels(c->bitmap, &d) : NULL;
    if (!px) return 0;
    for (int y = r->top < 0 ? 0 : r->top; y < r->bottom && y < (int)d.h; y++)
        for (int x = r->left < 0 ? 0 : r->left; x < r->right && x < (int)d.w; x++) AT(d, px, x, y) = b->argb;
    GdipBitmapUnlockBits(c->bitmap, &d);
    return 1;
}

/* Copies from a window DC: the window's area is read off the screen (root window), clipped to it,
 * since X refuses to read outside it. The raster operation is always a plain copy. */
int BitBlt(void *dst, int x, int y, int w, int h, void *src, int sx, int sy, DWORD rop)
{
    Obj *t = find(dst, 'd', 0), *s = find(src, 'd', 0);
    POINT p = { sx, sy };
    XImage *img = NULL;
    BitmapData d;
    uint32_t *px;
    int x0, y0, x1, y1;
    Display *dpy;
    if (!t || !s || s->bitmap || !ClientToScreen((void *)s->window, &p) || !(dpy = x_begin())) return 0;
    x0 = p.x < 0 ? 0 : p.x;
    y0 = p.y < 0 ? 0 : p.y;
    x1 = p.x + w < DisplayWidth(dpy, DefaultScreen(dpy)) ? p.x + w : DisplayWidth(dpy, DefaultScreen(dpy));
    y1 = p.y + h < DisplayHeight(dpy, DefaultScreen(dpy)) ? p.y + h : DisplayHeight(dpy, DefaultScreen(dpy));
    if (x0 < x1 && y0 < y1) img = XGetImage(dpy, DefaultRootWindow(dpy), x0, y0, x1 - x0, y1 - y0, AllPlanes, ZPixmap);
    x_end();
    if (!img) return x0 >= x1 || y0 >= y1;
    if ((px = pixels(t->bitmap, &d))) {
        /* a 24- or 32-bit TrueColor display gives 0xRRGGBB */
        for (int j = 0, ty = y + y0 - p.y; j < y1 - y0; j++, ty++)
            for (int i = 0, tx = x + x0 - p.x; i < x1 - x0; i++, tx++)
                if (tx >= 0 && ty >= 0 && tx < (int)d.w && ty < (int)d.h) AT(d, px, tx, ty) = 0xFF000000 | XGetPixel(img, i, j);
        GdipBitmapUnlockBits(t->bitmap, &d);
    }
    XDestroyImage(img);
    return px != NULL;
}

/* Copies rows of the bitmap into a 24- or 32-bit DIB, bottom-up unless biHeight < 0. */
int GetDIBits(void *dc, void *bmp, DWORD start, DWORD lines, uint8_t *bits, const BITMAPINFOHEADER *info, DWORD usage)
{
    BitmapData d;
    uint32_t *px;
    int bytes = info->bitCount / 8, height = abs(info->height), n = 0;
    int stride = (info->width * bytes + 3) & ~3;
    if (!find(bmp, 'm', 0) || (bytes != 3 && bytes != 4) || !(px = pixels(bmp, &d))) return 0;
    for (int row = start; row < (int)(start + lines) && row < height; row++, n++) {
        int y = info->height > 0 ? height - 1 - row : row;
        uint8_t *out = bits + (size_t)(row - start) * stride;
        for (int x = 0; x < info->width; x++, out += bytes) {
            uint32_t v = x < (int)d.w && y < (int)d.h ? AT(d, px, x, y) : 0;
            out[0] = v; out[1] = v >> 8; out[2] = v >> 16;
            if (bytes == 4) out[3] = 0;
        }
    }
    GdipBitmapUnlockBits(bmp, &d);
    return n;
}

/*
 * Stand-in under Mono on Linux for GDI device contexts, bitmaps, brushes and pens (gdi32, and
 * user32's GetWindowDC, ReleaseDC and FillRect). Under Mono an HBITMAP is a libgdiplus bitmap
 * (Image.FromHbitmap copies one, Bitmap.GetHbitmap makes one) and the HDC that Graphics.GetHdc
 * gives is the libgdiplus graphics itself, which Graphics.FromHdc draws through again. So a
 * memory DC here is a libgdiplus graphics, made on a 1x1 bitmap that stands for the DC's first
 * bitmap, and selecting a bitmap points that graphics at it: Graphics.FromHdc then draws into the
 * selected bitmap. A window DC names an X window, and BitBlt from it copies what the X display
 * shows there; pixels off the screen keep what the bitmap held. BitBlt from a memory DC draws its
 * bitmap onto any DC that Graphics.FromHdc accepts. Polyline draws with the selected pen, plain
 * (R2_COPYPEN) or masking the pixels below (R2_MASKPEN, the highlighter). The mapping mode and
 * extents of a DC are kept for the rich-edit stand-in (richedit.c), which draws in logical units.
 */
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <malloc.h>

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
int GdipGetImageGraphicsContext(void *image, void **graphics);
int GdipCreateFromHDC(void *hdc, void **graphics);
int GdipDeleteGraphics(void *graphics);
int GdipSetCompositingMode(void *graphics, int mode);
int GdipSetInterpolationMode(void *graphics, int mode);
int GdipSetSmoothingMode(void *graphics, int mode);
int GdipDrawImageRectRectI(void *graphics, void *image, int x, int y, int w, int h, int sx, int sy, int sw, int sh,
                           int unit, void *attributes, void *callback, void *data);
int GdipCreatePen1(uint32_t argb, float width, int unit, void **pen);
int GdipSetPenLineCap197819(void *pen, int start, int end, int dash);
int GdipSetPenLineJoin(void *pen, int join);
int GdipDrawLinesI(void *graphics, void *pen, const POINT *points, int count);
int GdipDeletePen(void *pen);
int GdipScaleWorldTransform(void *graphics, float sx, float sy, int order);

/* user32.c's X connection, and its window-to-screen mapping */
Display *x_begin(void);
void x_end(void);
BOOL ClientToScreen(void *h, POINT *p);

/* Every object made or met here, so that a handle from elsewhere is never taken for one:
 * 'd' memory DC (handle: its graphics), 'w' window DC, 'm' bitmap (handle: the libgdiplus
 * bitmap), 'b' brush, 'p' pen, and 'f' the pen, mix and mapping mode of a DC from Graphics.GetHdc.
 * ext holds a DC's window and then viewport extents. */
typedef struct Obj { struct Obj *next; char kind; void *handle, *bitmap, *first, *pen; uintptr_t window; uint32_t argb; int width, rop, map, ext[4]; } Obj;
static Obj *objects;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
/* Where a libgdiplus graphics keeps its image: found on the first memory DC. */
static size_t image_at;

static Obj *add(char kind, void *handle)
{
    Obj *o = calloc(1, sizeof *o);
    o->kind = kind;
    o->handle = handle ? handle : o;
    o->rop = 13; /* R2_COPYPEN */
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
        if ((*p)->handle == h && (!kind || (*p)->kind == kind)) {
            o = *p;
            if (unlink) *p = o->next;
            break;
        }
    pthread_mutex_unlock(&lock);
    return o;
}

/* The bitmap that a DC draws into: a memory DC's selected one, or the image of the graphics
 * that Graphics.GetHdc handed out (none for a window's graphics). */
static void *dc_bitmap(void *dc)
{
    Obj *c = find(dc, 0, 0);
    if (c && c->kind != 'f') return c->kind == 'd' ? c->bitmap : NULL;
    return dc && image_at ? *(void **)((char *)dc + image_at) : NULL;
}

/* The record of a DC's pen and mix mode; one is made for a DC from Graphics.GetHdc. */
static Obj *state(void *dc)
{
    Obj *c = find(dc, 0, 0);
    if (!c) return dc ? add('f', dc) : NULL;
    return c->kind == 'd' || c->kind == 'w' || c->kind == 'f' ? c : NULL;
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

static void *new_bitmap(int w, int h)
{
    static uintptr_t token;
    struct { uint32_t version; void *callback; BOOL noThread, noCodecs; } input = { 1, NULL, 0, 0 };
    void *b = NULL;
    /* Mono starts libgdiplus once System.Drawing is used; only a program that has not is started here. */
    if (GdipCreateBitmapFromScan0(w, h, 0, ARGB32, NULL, &b) && !token && !GdiplusStartup(&token, &input, NULL))
        GdipCreateBitmapFromScan0(w, h, 0, ARGB32, NULL, &b);
    return b;
}

void *CreateCompatibleDC(void *dc)
{
    void *first = new_bitmap(1, 1), *g = NULL;
    Obj *c;
    if (!first || GdipGetImageGraphicsContext(first, &g)) {
        if (first) GdipDisposeImage(first);
        return NULL;
    }
    for (size_t i = 0; !image_at && i + sizeof first <= malloc_usable_size(g); i += sizeof first)
        if (*(void **)((char *)g + i) == first) image_at = i;
    if (!image_at) { /* not the libgdiplus this was written for */
        GdipDeleteGraphics(g);
        GdipDisposeImage(first);
        return NULL;
    }
    c = add('d', g);
    c->bitmap = c->first = first;
    return g;
}
void *GetWindowDC(void *h) { Obj *c = add('w', NULL); c->window = (uintptr_t)h; return c; }

BOOL DeleteDC(void *dc)
{
    Obj *c = find(dc, 'd', 0) ? find(dc, 'd', 1) : find(dc, 'w', 1);
    if (c && c->kind == 'd') {
        *(void **)((char *)dc + image_at) = c->first;
        GdipDeleteGraphics(dc);
        GdipDisposeImage(c->first);
    }
    free(c);
    return c != NULL;
}
int ReleaseDC(void *h, void *dc) { return DeleteDC(dc); }

void *CreateCompatibleBitmap(void *dc, int w, int h)
{
    void *b = new_bitmap(w, h);
    if (b) add('m', b);
    return b;
}

/* COLORREF is 0x00BBGGRR */
static uint32_t argb(DWORD color) { return 0xFF000000 | (color & 0xFF) << 16 | (color & 0xFF00) | (color >> 16 & 0xFF); }
void *CreateSolidBrush(DWORD color) { Obj *b = add('b', NULL); b->argb = argb(color); return b; }
void *CreatePen(int style, int width, DWORD color) { Obj *p = add('p', NULL); p->argb = argb(color); p->width = width; return p; }

/* A pen goes to the DC's record, a bitmap into a memory DC; a handle not made here that is
 * selected into a memory DC is a bitmap from Bitmap.GetHbitmap, which DeleteObject then frees. */
void *SelectObject(void *dc, void *obj)
{
    Obj *c = find(dc, 0, 0), *o = find(obj, 0, 0);
    void *old;
    if (o && o->kind == 'p') {
        if (!(c = state(dc))) return NULL;
        old = c->pen;
        c->pen = obj;
        return old;
    }
    if (c && c->kind == 'f' && !obj) { /* the DC's first pen is back: its record goes */
        free(find(dc, 'f', 1));
        return NULL;
    }
    if (!c || c->kind != 'd' || !obj || (o && o->kind != 'm')) return NULL;
    if (!o && obj != c->first) add('m', obj);
    old = c->bitmap;
    c->bitmap = obj;
    *(void **)((char *)dc + image_at) = obj;
    return old;
}

/* As in GDI, a bitmap still selected into a DC is not deleted. */
int DeleteObject(void *obj)
{
    Obj *o = find(obj, 0, 0), *c;
    if (!o || o->kind == 'd' || o->kind == 'w' || o->kind == 'f') return 0;
    pthread_mutex_lock(&lock);
    for (c = objects; c && !(c->kind == 'd' && c->bitmap == obj); c = c->next) {}
    pthread_mutex_unlock(&lock);
    if (c || !(o = find(obj, 0, 1))) return 0;
    if (o->kind == 'm') GdipDisposeImage(obj);
    free(o);
    return 1;
}

int SetROP2(void *dc, int mode)
{
    Obj *c = state(dc);
    int old = c ? c->rop : 0;
    if (c) c->rop = mode;
    return old;
}

int FillRect(void *dc, const RECT *r, void *brush)
{
    Obj *b = find(brush, 'b', 0);
    void *bmp = dc_bitmap(dc);
    BitmapData d;
    uint32_t *px = b ? pixels(bmp, &d) : NULL;
    if (!px) return 0;
    for (int y = r->top < 0 ? 0 : r->top; y < r->bottom && y < (int)d.h; y++)
        for (int x = r->left < 0 ? 0 : r->left; x < r->right && x < (int)d.w; x++) AT(d, px, x, y) = b->argb;
    GdipBitmapUnlockBits(bmp, &d);
    return 1;
}

/* A new graphics drawing where dc draws, in plain pixels; none for a window DC. */
static void *draw_on(void *dc)
{
    void *g = NULL;
    if (!dc || find(dc, 'w', 0) || GdipCreateFromHDC(dc, &g)) return NULL;
    GdipSetInterpolationMode(g, 5); /* nearest neighbour */
    GdipSetSmoothingMode(g, 3);     /* none */
    return g;
}

int SetMapMode(void *dc, int mode)
{
    Obj *c = state(dc);
    int old = c && c->map ? c->map : 1; /* MM_TEXT */
    if (c) c->map = mode;
    return c ? old : 0;
}
static int extent(void *dc, int x, int y, int at)
{
    Obj *c = state(dc);
    if (c) { c->ext[at] = x; c->ext[at + 1] = y; }
    return c != NULL;
}
int SetWindowExtEx(void *dc, int x, int y, void *size) { return extent(dc, x, y, 0); }
int SetViewportExtEx(void *dc, int x, int y, void *size) { return extent(dc, x, y, 2); }

/* A graphics drawing where dc draws, in its logical units: under MM_ANISOTROPIC one unit spans
 * viewport extent / window extent pixels (the origins stay 0). A DC from Graphics.GetHdc ends at
 * ReleaseHdc, which is not seen here: its record goes after this drawing unless it holds a pen. */
__attribute__((visibility("hidden"))) void *logical_graphics(void *dc)
{
    Obj *c = find(dc, 0, 0);
    void *g = draw_on(dc);
    if (g && c && c->map == 8 && c->ext[0] && c->ext[1])
        GdipScaleWorldTransform(g, (float)c->ext[2] / c->ext[0], (float)c->ext[3] / c->ext[1], 0);
    if (c && c->kind == 'f' && !c->pen) free(find(dc, 'f', 1));
    return g;
}

/* From a memory DC (or a bitmap's Graphics.GetHdc) its bitmap is drawn, replacing what lay below.
 * From a window DC the window's area is read off the screen (root window), clipped to it, since X
 * refuses to read outside it. The raster operation is always a plain copy. */
int BitBlt(void *dst, int x, int y, int w, int h, void *src, int sx, int sy, DWORD rop)
{
    Obj *s = find(src, 'w', 0);
    POINT p = { sx, sy };
    XImage *img = NULL;
    BitmapData d;
    uint32_t *px;
    void *target = dc_bitmap(dst), *g;
    int x0, y0, x1, y1, ok;
    Display *dpy;
    if (!s) {
        if (!(target = dc_bitmap(src)) || !(g = draw_on(dst))) return 0;
        GdipSetCompositingMode(g, 1); /* source copy */
        ok = !GdipDrawImageRectRectI(g, target, x, y, w, h, sx, sy, w, h, 2 /* pixels */, NULL, NULL, NULL);
        GdipDeleteGraphics(g);
        return ok;
    }
    if (!target || !ClientToScreen((void *)s->window, &p) || !(dpy = x_begin())) return 0;
    x0 = p.x < 0 ? 0 : p.x;
    y0 = p.y < 0 ? 0 : p.y;
    x1 = p.x + w < DisplayWidth(dpy, DefaultScreen(dpy)) ? p.x + w : DisplayWidth(dpy, DefaultScreen(dpy));
    y1 = p.y + h < DisplayHeight(dpy, DefaultScreen(dpy)) ? p.y + h : DisplayHeight(dpy, DefaultScreen(dpy));
    if (x0 < x1 && y0 < y1) img = XGetImage(dpy, DefaultRootWindow(dpy), x0, y0, x1 - x0, y1 - y0, AllPlanes, ZPixmap);
    x_end();
    if (!img) return x0 >= x1 || y0 >= y1;
    if ((px = pixels(target, &d))) {
        /* a 24- or 32-bit TrueColor display gives 0xRRGGBB */
        for (int j = 0, ty = y + y0 - p.y; j < y1 - y0; j++, ty++)
            for (int i = 0, tx = x + x0 - p.x; i < x1 - x0; i++, tx++)
                if (tx >= 0 && ty >= 0 && tx < (int)d.w && ty < (int)d.h) AT(d, px, tx, ty) = 0xFF000000 | XGetPixel(img, i, j);
        GdipBitmapUnlockBits(target, &d);
    }
    XDestroyImage(img);
    return px != NULL;
}

/* Lines with the DC's pen (round ends and joins, as a wide GDI pen has). R2_MASKPEN keeps of
 * each pixel the pen touches only the bits the pen's colour also has; it needs the DC's bitmap. */
int Polyline(void *dc, const POINT *points, int count)
{
    Obj *c = find(dc, 0, 0), *p = c ? find(c->pen, 'p', 0) : NULL;
    void *bmp = dc_bitmap(dc), *mask = NULL, *g = NULL, *pen = NULL;
    unsigned w = 0, h = 0;
    BitmapData d, m;
    uint32_t *px, *mx;
    int ok;
    if (!p || count < 2 || (c->rop != 13 && (c->rop != 9 || !bmp))) return 0;
    if (c->rop == 9) {
        GdipGetImageWidth(bmp, &w);
        GdipGetImageHeight(bmp, &h);
        if ((mask = new_bitmap(w, h)) && !GdipGetImageGraphicsContext(mask, &g)) GdipSetSmoothingMode(g, 3);
    } else g = draw_on(dc);
    if ((ok = g && !GdipCreatePen1(p->argb, p->width > 1 ? p->width : 1, 2, &pen))) {
        GdipSetPenLineCap197819(pen, 2, 2, 2); /* round */
        GdipSetPenLineJoin(pen, 2);
        ok = !GdipDrawLinesI(g, pen, points, count);
        GdipDeletePen(pen);
    }
    if (g) GdipDeleteGraphics(g);
    if (ok && mask && (mx = pixels(mask, &m))) {
        if ((px = pixels(bmp, &d))) {
            for (unsigned y = 0; y < h && y < d.h; y++)
                for (unsigned x = 0; x < w && x < d.w; x++)
                    if (AT(m, mx, x, y) >> 24) AT(d, px, x, y) &= p->argb;
            GdipBitmapUnlockBits(bmp, &d);
        }
        GdipBitmapUnlockBits(mask, &m);
    }
    if (mask) GdipDisposeImage(mask);
    return ok;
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

/*
 * Stand-in for the Windows user32 API under Mono on Linux: Windows itself can't be had here.
 * It exports only the functions the code calls. Where a job rests on it, it does the real work
 * on the X display that Mono's Windows Forms use: window lookup by title or point, visibility,
 * window rectangles, raising a window, the cursor position and the screen size (device contexts
 * are in gdi32.c). A window handle is an
 * X window id, as Mono's Control.Handle is. Messages to other windows, hooks, menus, icons,
 * scroll bars and touch input do the plainest thing that lets the code run.
 */
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <pthread.h>
#include <stdint.h>
#include <string.h>

typedef int BOOL;
typedef uint32_t DWORD;
typedef struct { int x, y; } POINT;
typedef struct { int left, top, right, bottom; } RECT;
typedef struct { DWORD size; int flags; void *cursor; POINT pos; } CURSORINFO;
typedef struct { DWORD size; RECT window, client; DWORD style, exStyle, status, cxBorders, cyBorders; uint16_t atom, version; } WINDOWINFO;

/* Its own connection, so no request interleaves with Mono's; calls are serialized. gdi32.c
 * shares it. */
#define INTERNAL __attribute__((visibility("hidden")))
static Display *dpy;
static pthread_mutex_t xlock = PTHREAD_MUTEX_INITIALIZER;

INTERNAL Display *x_begin(void)
{
    pthread_mutex_lock(&xlock);
    if (!dpy) dpy = XOpenDisplay(NULL);
    if (!dpy) pthread_mutex_unlock(&xlock);
    return dpy;
}
INTERNAL void x_end(void) { pthread_mutex_unlock(&xlock); }

/* Depth-first search of the window tree below w for a window that has title (or, with title
 * NULL, is the window target). It only visits windows that exist, so it raises no X error. */
static Window search(Window w, const char *title, Window target)
{
    Window root, parent, *kids = NULL, found = 0;
    unsigned n = 0;
    char *name = NULL;
    if (title ? XFetchName(dpy, w, &name) && strcmp(name, title) == 0 : w == target) found = w;
    if (name) XFree(name);
    if (!XQueryTree(dpy, w, &root, &parent, &kids, &n)) return found;
    /* Mono titles a form's outer window; its first child is the one Form.Handle names. */
    if (found && title && n) found = kids[0];
    for (unsigned i = 0; !found && i < n; i++) found = search(kids[i], title, target);
    if (kids) XFree(kids);
    return found;
}

static int exists(void *h) { return h && search(DefaultRootWindow(dpy), NULL, (Window)(uintptr_t)h); }

void *FindWindow(const char *className, const char *title)
{
    Window w = 0;
    if (title && x_begin()) { w = search(DefaultRootWindow(dpy), title, 0); x_end(); }
    return (void *)(uintptr_t)w; /* X windows have no Win32 class names: a class alone finds none */
}

BOOL IsWindow(void *h)
{
    BOOL r = 0;
    if (x_begin()) { r = exists(h); x_end(); }
    return r;
}

BOOL IsWindowVisible(void *h)
{
    XWindowAttributes a;
    BOOL r = 0;
    if (x_begin()) { r = exists(h) && XGetWindowAttributes(dpy, (Window)(uintptr_t)h, &a) && a.map_state == IsViewable; x_end(); }
    return r;
}

/* Moves p by the offset of window h from the root window, one way or the other. */
static BOOL translate(void *h, POINT *p, int toScreen)
{
    Window child, root, w = (Window)(uintptr_t)h;
    BOOL r = 0;
    if (!x_begin()) return 0;
    root = DefaultRootWindow(dpy);
    if (exists(h)) r = toScreen ? XTranslateCoordinates(dpy, w, root, p->x, p->y, &p->x, &p->y, &child)
                                : XTranslateCoordinates(dpy, root, w, p->x, p->y, &p->x, &p->y, &child);
    x_end();
    return r;
}
BOOL ClientToScreen(void *h, POINT *p) { return translate(h, p, 1); }
BOOL ScreenToClient(void *h, POINT *p) { return translate(h, p, 0); }

static BOOL rect(void *h, RECT *r, int onScreen)
{
    XWindowAttributes a;
    POINT p = { 0, 0 };
    BOOL ok = 0;
    if (x_begin()) { ok = exists(h) && XGetWindowAttributes(dpy, (Window)(uintptr_t)h, &a); x_end(); }
    if (!ok || (onScreen && !translate(h, &p, 1))) return 0;
    r->left = p.x; r->top = p.y; r->right = p.x + a.width; r->bottom = p.y + a.height;
    return 1;
}
BOOL GetWindowRect(void *h, RECT *r) { return rect(h, r, 1); }
BOOL GetClientRect(void *h, RECT *r) { return rect(h, r, 0); }

BOOL GetWindowInfo(void *h, WINDOWINFO *wi)
{
    if (!GetWindowRect(h, &wi->window)) return 0;
    wi->client = wi->window;
    return 1;
}

/* Raises the top-level window that holds h. */
BOOL SetForegroundWindow(void *h)
{
    Window w = (Window)(uintptr_t)h, root, parent, *kids;
    unsigned n;
    BOOL r = 0;
    if (!x_begin()) return 0;
    if ((r = exists(h))) {
        while (XQueryTree(dpy, w, &root, &parent, &kids, &n)) {
            if (kids) XFree(kids);
            if (parent == root) break;
            w = parent;
        }
        XRaiseWindow(dpy, w);
        XFlush(dpy);
    }
    x_end();
    return r;
}
BOOL BringWindowToTop(void *h) { return SetForegroundWindow(h); }

BOOL GetCursorInfo(CURSORINFO *ci)
{
    Window root, child;
    int wx, wy;
    unsigned mask;
    BOOL r = 0;
    if (!x_begin()) return 0;
    r = XQueryPointer(dpy, DefaultRootWindow(dpy), &root, &child, &ci->pos.x, &ci->pos.y, &wx, &wy, &mask);
    x_end();
    ci->flags = 1; /* CURSOR_SHOWING; the cursor image can't be had, so hCursor stays 0 */
    ci->cursor = NULL;
    return r;
}

int GetSystemMetrics(int index)
{
    int r = 0;
    if ((index == 0 || index == 1) && x_begin()) { /* SM_CXSCREEN, SM_CYSCREEN */
        r = index ? DisplayHeight(dpy, DefaultScreen(dpy)) : DisplayWidth(dpy, DefaultScreen(dpy));
        x_end();
    }
    return r;
}

BOOL SystemParametersInfo(DWORD action, DWORD param, RECT *r, DWORD winIni)
{
    if (action != 0x30) return 0; /* SPI_GETWORKAREA: the whole screen */
    r->left = r->top = 0;
    r->right = GetSystemMetrics(0);
    r->bottom = GetSystemMetrics(1);
    return 1;
}

void *GetDesktopWindow(void)
{
    Window w = 0;
    if (x_begin()) { w = DefaultRootWindow(dpy); x_end(); }
    return (void *)(uintptr_t)w;
}

/* Registered messages get the same number in every process: a hash of the name into the range
 * Windows gives them. */
DWORD RegisterWindowMessage(const char *name)
{
    DWORD h = 2166136261u;
    for (; *name; name++) h = (h ^ (unsigned char)*name) * 16777619u;
    return 0xC000 + h % 0x4000;
}

/* Messages reach no window outside Mono's own queue: a post succeeds, a send answers 0, but for
 * the rich-edit control's EM_FORMATRANGE and EM_GETCHARFORMAT, which richedit.c answers. */
INTERNAL intptr_t format_range(void *h, intptr_t render, void *range);
INTERNAL intptr_t char_format(void *h, void *format);
BOOL PostMessage(void *h, DWORD msg, intptr_t w, intptr_t l) { return 1; }
intptr_t SendMessage(void *h, DWORD msg, intptr_t w, intptr_t l)
{
    return msg == 0x439 ? format_range(h, w, (void *)l) : msg == 0x43A ? char_format(h, (void *)l) : 0;
}
long BroadcastSystemMessage(DWORD flags, DWORD recipients, DWORD msg, int w, intptr_t l) { return 1; }

/* The top-level window under the point: the root window's child that holds it. */
void *WindowFromPoint(POINT p)
{
    Window root, child = 0;
    int x, y;
    if (x_begin()) {
        root = DefaultRootWindow(dpy);
        XTranslateCoordinates(dpy, root, root, p.x, p.y, &x, &y, &child);
        x_end();
    }
    return (void *)(uintptr_t)child;
}

/* No global hook can be set outside Windows: the hook gets a handle but is never called. */
void *SetWindowsHookEx(int id, void *proc, void *module, DWORD thread) { return (void *)(intptr_t)(0x10000 + id); }
BOOL UnhookWindowsHookEx(void *hook) { return 1; }
intptr_t CallNextHookEx(void *hook, int code, intptr_t w, intptr_t l) { return 0; }
void *RealChildWindowFromPoint(void *parent, POINT p) { return NULL; }
void *GetParent(void *h) { return NULL; }
void *GetWindow(void *h, DWORD cmd) { return NULL; }
DWORD GetWindowLong(void *h, int index) { return 0; }
int SetWindowLong(void *h, int index, DWORD value) { return 0; }
BOOL SetWindowPos(void *h, void *after, int x, int y, int cx, int cy, DWORD flags) { return 1; }
BOOL ShowWindow(void *h, int cmd) { return 0; }
void *SetFocus(void *h) { return NULL; }
BOOL LockWindowUpdate(void *h) { return 1; }
BOOL InvalidateRect(void *h, const RECT *r, BOOL erase) { return 1; }
DWORD GetWindowThreadProcessId(void *h, DWORD *pid) { if (pid) *pid = 0; return 0; }
BOOL EnumWindows(void *proc, intptr_t l) { return 1; }
BOOL EnumThreadWindows(int thread, void *proc, intptr_t l) { return 1; }
void *GetSystemMenu(void *h, BOOL revert) { return NULL; }
int EnableMenuItem(void *menu, DWORD item, DWORD enable) { return -1; }
int SetClipboardViewer(int h) { return 0; }
BOOL ChangeClipboardChain(void *remove, void *next) { return 1; }
void *CopyIcon(void *icon) { return NULL; }
BOOL DestroyIcon(void *icon) { return 1; }
BOOL GetIconInfo(void *icon, void *info) { return 0; }
BOOL DrawIconEx(void *dc, int x, int y, void *icon, int cx, int cy, int step, void *brush, int flags) { return 1; }
BOOL GetScrollInfo(void *h, int bar, void *info) { return 0; }
int GetScrollPos(void *h, int bar) { return 0; }
int16_t GetKeyState(int key) { return 0; }
int GetMessageExtraInfo(void) { return 0; }
BOOL GetTouchInputInfo(void *input, DWORD count, void *inputs, int size) { return 0; }
BOOL CloseTouchInputHandle(void *input) { return 1; }
BOOL GetPointerInfo(DWORD id, void *info) { return 0; }

/*
 * Stand-in for the Windows user32 API under Mono on Linux: Windows itself can't be had here.
 * It exports only the functions the code calls. Where a job rests on it, it does the real work
 * on the X display that Mono's Windows Forms use: window lookup by title or point, visibility,
 * window rectangles, raising a window, the cursor position and the screen size (device contexts
 * are in gdi32.c). A window handle is an
 * X window id, as Mono's Control.Handle is. The window walks, the low-level mouse and keyboard
 * hooks and the clipboard viewer chain are at the end. Other messages to other windows, menus,
 * icons, scroll bars and touch input do the plainest thing that lets the code run.
 */
#include <X11/Xlib.h>
#include <dlfcn.h>
#include <X11/Xutil.h>
#include <X11/Xatom.h>
#include <X11/XKBlib.h>
#include <X11/keysym.h>
#include <pthread.h>
#include <stdint.h>
#include <string.h>
#include <time.h>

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
INTERNAL BOOL clipboard_message(void *h, DWORD msg, intptr_t w, intptr_t l);
intptr_t SendMessage(void *h, DWORD msg, intptr_t w, intptr_t l)
{
    if (msg == 0x308 || msg == 0x30D) return clipboard_message(h, msg, w, l); /* the clipboard viewer chain, below */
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

DWORD GetWindowLong(void *h, int index) { return 0; }
int SetWindowLong(void *h, int index, DWORD value) { return 0; }
/* Stacking only (no window manager keeps a top-most band here): HWND_TOP and HWND_TOPMOST raise
 * the top-level window that holds h; the place and size stay. */
BOOL SetWindowPos(void *h, void *after, int x, int y, int cx, int cy, DWORD flags)
{
    if (flags & 0x4 || (after && after != (void *)-1)) return 1; /* SWP_NOZORDER; other places */
    return SetForegroundWindow(h);
}
BOOL ShowWindow(void *h, int cmd) { return 0; }
void *SetFocus(void *h) { return NULL; }
BOOL LockWindowUpdate(void *h) { return 1; }
BOOL InvalidateRect(void *h, const RECT *r, BOOL erase) { return 1; }
DWORD GetWindowThreadProcessId(void *h, DWORD *pid) { if (pid) *pid = 0; return 0; }
BOOL EnumWindows(void *proc, intptr_t l) { return 1; }
BOOL EnumThreadWindows(int thread, void *proc, intptr_t l) { return 1; }
void *GetSystemMenu(void *h, BOOL revert) { return NULL; }
int EnableMenuItem(void *menu, DWORD item, DWORD enable) { return -1; }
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

/* Window walks over X's window tree. A window's children are listed bottom to top there, while
 * Windows' z-order runs top to bottom: GW_HWNDPREV (the window above) is the next one in X's list. */
static Window tree(Window w, Window *parent, Window **kids, unsigned *n)
{
    Window root;
    *kids = NULL; *n = 0; *parent = 0;
    if (!w || !XQueryTree(dpy, w, &root, parent, kids, n)) return 0;
    return root;
}

void *GetParent(void *h)
{
    Window parent = 0, *kids, root = 0;
    unsigned n;
    if (!x_begin()) return NULL;
    if (exists(h)) root = tree((Window)(uintptr_t)h, &parent, &kids, &n);
    if (kids) XFree(kids);
    x_end();
    return (void *)(uintptr_t)(parent == root ? 0 : parent);
}

void *GetWindow(void *h, DWORD cmd) /* GW_HWNDFIRST 0, LAST 1, NEXT 2, PREV 3, OWNER 4, CHILD 5 */
{
    Window w = (Window)(uintptr_t)h, parent = 0, *kids = NULL, r = 0;
    unsigned n = 0, i;
    if (!x_begin()) return NULL;
    if (exists(h)) {
        if (cmd == 5) tree(w, &parent, &kids, &n);
        else if (cmd != 4) {
            tree(w, &parent, &kids, &n);
            if (kids) XFree(kids);
            tree(parent, &r, &kids, &n);
            r = 0;
        }
        for (i = 0; i < n && kids[i] != w; i++) ;
        if (cmd == 0 || cmd == 5) r = n ? kids[n - 1] : 0;
        else if (cmd == 1) r = n ? kids[0] : 0;
        else if (cmd == 2) r = i < n && i > 0 ? kids[i - 1] : 0;
        else if (cmd == 3) r = i + 1 < n ? kids[i + 1] : 0;
    }
    if (kids) XFree(kids);
    x_end();
    return (void *)(uintptr_t)r;
}

/* The topmost shown child of parent that holds the point (in parent's client coordinates), or
 * parent itself where none does. */
void *RealChildWindowFromPoint(void *h, POINT p)
{
    Window w = (Window)(uintptr_t)h, parent, *kids = NULL, r = 0;
    unsigned n = 0;
    XWindowAttributes a;
    if (!x_begin()) return NULL;
    if (exists(h)) {
        r = w;
        tree(w, &parent, &kids, &n);
        for (unsigned i = n; i-- > 0;)
            if (XGetWindowAttributes(dpy, kids[i], &a) && a.map_state == IsViewable && p.x >= a.x && p.y >= a.y
                && p.x < a.x + a.width && p.y < a.y + a.height) { r = kids[i]; break; }
    }
    if (kids) XFree(kids);
    x_end();
    return (void *)(uintptr_t)r;
}

/* Messages to a Mono window from outside Mono's queue: Mono takes an X ClientMessage of its type
 * _SWF_PostMessageAtom, carrying window, message, wParam and lParam, as a posted message. Called
 * with the connection d held by the caller. */
static void post_to_mono(Display *d, Window h, long msg, long w, long l)
{
    XEvent e;
    memset(&e, 0, sizeof e);
    e.xclient.type = ClientMessage;
    e.xclient.window = h;
    e.xclient.message_type = XInternAtom(d, "_SWF_PostMessageAtom", False);
    e.xclient.format = 32;
    e.xclient.data.l[0] = h; e.xclient.data.l[1] = msg; e.xclient.data.l[2] = w; e.xclient.data.l[3] = l;
    XSendEvent(d, h, False, 0, &e);
    XFlush(d);
}

/* Low-level hooks (WH_KEYBOARD_LL 13, WH_MOUSE_LL 14): a thread of their own reads the X display's
 * pointer and keys (every 10 ms, on its own connection) and calls the hook procedures with the
 * changes, as Windows does: a move, button down and up messages with MSLLHOOKSTRUCT, key down and
 * up with KBDLLHOOKSTRUCT and the key's virtual-key code. Nothing is swallowed: X has no such hook. */
int64_t timeGetTime(void); /* other.c */
typedef intptr_t (*HOOKPROC)(int code, intptr_t w, void *l);
typedef struct { POINT pt; DWORD mouseData, flags, time; uintptr_t extra; } MSLLHOOKSTRUCT;
typedef struct { DWORD vkCode, scanCode, flags, time; uintptr_t extra; } KBDLLHOOKSTRUCT;
static HOOKPROC volatile hooks[2]; /* keyboard, mouse */
static int hook_thread_runs;

static DWORD virtual_key(KeySym k)
{
    if (k >= XK_a && k <= XK_z) return 'A' + (k - XK_a);
    if ((k >= XK_A && k <= XK_Z) || (k >= XK_0 && k <= XK_9)) return k;
    if (k >= XK_F1 && k <= XK_F12) return 0x70 + (k - XK_F1);
    switch (k) {
    case XK_Escape: return 0x1B; case XK_Return: return 0x0D; case XK_Tab: return 0x09; case XK_BackSpace: return 0x08;
    case XK_space: return 0x20; case XK_Shift_L: return 0xA0; case XK_Shift_R: return 0xA1; case XK_Control_L: return 0xA2;
    case XK_Control_R: return 0xA3; case XK_Alt_L: return 0xA4; case XK_Alt_R: return 0xA5; case XK_Pause: return 0x13;
    case XK_Prior: return 0x21; case XK_Next: return 0x22; case XK_End: return 0x23; case XK_Home: return 0x24;
    case XK_Left: return 0x25; case XK_Up: return 0x26; case XK_Right: return 0x27; case XK_Down: return 0x28;
    case XK_Print: return 0x2C; case XK_Insert: return 0x2D; case XK_Delete: return 0x2E;
    default: return 0;
    }
}

static void *hook_loop(void *unused)
{
    Display *d = XOpenDisplay(NULL);
    Window root, child;
    int x, y, wx, wy, px = -1, py = -1;
    unsigned mask, pmask = 0;
    char keys[32], pkeys[32];
    static const DWORD down[3] = { 0x201, 0x207, 0x204 }; /* buttons 1, 2, 3: left, middle, right */
    if (d) {
        XQueryPointer(d, DefaultRootWindow(d), &root, &child, &px, &py, &wx, &wy, &pmask);
        XQueryKeymap(d, pkeys);
    }
    while (d && (hooks[0] || hooks[1])) {
        struct timespec t = { 0, 10000000 };
        nanosleep(&t, NULL);
        HOOKPROC mouse = hooks[1], keyboard = hooks[0];
        if (!XQueryPointer(d, DefaultRootWindow(d), &root, &child, &x, &y, &wx, &wy, &mask)) continue;
        XQueryKeymap(d, keys);
        MSLLHOOKSTRUCT m = { { x, y }, 0, 0, (DWORD)timeGetTime(), 0 };
        if (mouse && (x != px || y != py)) mouse(0, 0x200, &m);
        for (int b = 0; b < 3; b++)
            if (mouse && ((mask ^ pmask) & (Button1Mask << b))) mouse(0, down[b] + !(mask & (Button1Mask << b)), &m);
        for (int k = 8; k < 256; k++)
            if (keyboard && ((keys[k / 8] ^ pkeys[k / 8]) & (1 << k % 8))) {
                KBDLLHOOKSTRUCT s = { virtual_key(XkbKeycodeToKeysym(d, k, 0, 0)), k, 0, m.time, 0 };
                int pressed = keys[k / 8] & (1 << k % 8);
                if (s.vkCode) keyboard(0, pressed ? 0x100 : 0x101, &s);
            }
        px = x; py = y; pmask = mask;
        memcpy(pkeys, keys, sizeof keys);
    }
    if (d) XCloseDisplay(d);
    __atomic_store_n(&hook_thread_runs, 0, __ATOMIC_SEQ_CST);
    return NULL;
}

void *SetWindowsHookEx(int id, void *proc, void *module, DWORD thread)
{
    pthread_t t;
    if (id != 13 && id != 14) return (void *)(intptr_t)(0x10000 + id); /* other hooks are never called */
    hooks[id - 13] = (HOOKPROC)proc;
    if (!__atomic_exchange_n(&hook_thread_runs, 1, __ATOMIC_SEQ_CST)) {
        if (pthread_create(&t, NULL, hook_loop, NULL)) hook_thread_runs = 0;
        else pthread_detach(t);
    }
    return (void *)(intptr_t)(0x10000 + id);
}
BOOL UnhookWindowsHookEx(void *hook)
{
    intptr_t id = (intptr_t)hook - 0x10000;
    if (id == 13 || id == 14) hooks[id - 13] = NULL;
    return 1;
}
intptr_t CallNextHookEx(void *hook, int code, intptr_t w, intptr_t l) { return 0; }

/* Clipboard viewer chain. Its head (the last window that joined) is kept on the root window, in
 * the property _WINAPI_CLIPBOARD_VIEWER, so the chain is one across processes; each window keeps
 * the next one itself, as on Windows. A process that joined a window watches the owner of X's
 * CLIPBOARD selection (which Mono's clipboard takes) on a thread of its own, and when it is
 * taken and the head is one of its windows, it sends WM_DRAWCLIPBOARD (0x308) to the head. */
#define MAX_VIEWERS 16
static Window viewers[MAX_VIEWERS];
static int clip_thread_runs;

static Window chain_head(Display *d, Window set)
{
    Atom prop = XInternAtom(d, "_WINAPI_CLIPBOARD_VIEWER", False), type;
    int format;
    unsigned long n, after;
    unsigned char *data = NULL;
    Window head = 0;
    if (XGetWindowProperty(d, DefaultRootWindow(d), prop, 0, 1, False, XA_WINDOW, &type, &format, &n, &after, &data) == Success
        && data && n == 1 && format == 32) head = *(long *)data;
    if (data) XFree(data);
    if (set != (Window)-1) {
        long v = set;
        XChangeProperty(d, DefaultRootWindow(d), prop, XA_WINDOW, 32, PropModeReplace, (unsigned char *)&v, 1);
        XFlush(d);
    }
    return head;
}

static void *clip_loop(void *unused)
{
    Display *d = XOpenDisplay(NULL);
    Atom clipboard = d ? XInternAtom(d, "CLIPBOARD", False) : 0;
    Window owner = d ? XGetSelectionOwner(d, clipboard) : 0, now, head;
    /* With the XFixes extension every new owner is an event, also when Mono's same window takes
     * the clipboard again; without it the owner is polled, which sees only another owner. */
    void *xfixes = dlopen("libXfixes.so.3", RTLD_NOW);
    Bool (*query)(Display *, int *, int *) = xfixes ? dlsym(xfixes, "XFixesQueryExtension") : NULL;
    void (*watch)(Display *, Window, Atom, unsigned long) = xfixes ? dlsym(xfixes, "XFixesSelectSelectionInput") : NULL;
    int events = 0, errors, fixes = d && query && watch && query(d, &events, &errors);
    if (fixes) watch(d, DefaultRootWindow(d), clipboard, 1); /* XFixesSetSelectionOwnerNotifyMask */
    while (d) {
        if (fixes) {
            XEvent e;
            XNextEvent(d, &e);
            if (e.type != events) continue; /* XFixesSelectionNotify */
            /* Mono takes the clipboard once for each format it stores: one change is told once. */
            struct timespec t = { 0, 50000000 };
            nanosleep(&t, NULL);
            while (XPending(d)) XNextEvent(d, &e);
        } else {
            struct timespec t = { 0, 100000000 };
            nanosleep(&t, NULL);
            if ((now = XGetSelectionOwner(d, clipboard)) == owner) continue;
            owner = now;
        }
        head = chain_head(d, (Window)-1);
        for (int i = 0; head && i < MAX_VIEWERS; i++)
            if (viewers[i] == head) { post_to_mono(d, head, 0x308, 0, 0); break; }
    }
    return NULL;
}

int SetClipboardViewer(int h)
{
    Window next = 0;
    pthread_t t;
    if (!x_begin()) return 0;
    next = chain_head(dpy, (Window)(unsigned)h);
    x_end();
    int i = 0;
    while (i < MAX_VIEWERS && viewers[i] != (Window)(unsigned)h) i++;
    for (i = i < MAX_VIEWERS ? i : 0; i < MAX_VIEWERS; i++)
        if (!viewers[i] || viewers[i] == (Window)(unsigned)h) { viewers[i] = (Window)(unsigned)h; break; }
    if (!__atomic_exchange_n(&clip_thread_runs, 1, __ATOMIC_SEQ_CST) && !pthread_create(&t, NULL, clip_loop, NULL))
        pthread_detach(t);
    return (int)next;
}

/* Takes remove out of the chain: where it is the head, next becomes the head; else the head is
 * told by WM_CHANGECBCHAIN (0x30D) and passes it on. */
BOOL ChangeClipboardChain(void *remove, void *next)
{
    Window head;
    for (int i = 0; i < MAX_VIEWERS; i++)
        if (viewers[i] == (Window)(uintptr_t)remove) viewers[i] = 0;
    if (!x_begin()) return 0;
    head = chain_head(dpy, (Window)-1);
    if (head == (Window)(uintptr_t)remove) chain_head(dpy, (Window)(uintptr_t)next);
    else if (head && remove) post_to_mono(dpy, head, 0x30D, (long)(uintptr_t)remove, (long)(uintptr_t)next);
    x_end();
    return 1;
}

/* SendMessage of the chain's two messages to the next viewer: posted to its Mono window. */
INTERNAL BOOL clipboard_message(void *h, DWORD msg, intptr_t w, intptr_t l)
{
    if (!h || !x_begin()) return 0;
    if (exists(h)) post_to_mono(dpy, (Window)(uintptr_t)h, msg, w, l);
    x_end();
    return 0;
}

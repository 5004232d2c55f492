/*
 * Stand-in under Mono on Linux for the rich-edit control messages EM_FORMATRANGE and
 * EM_GETCHARFORMAT (the selection's font, read back): the rich-edit control is part of Windows, and Mono's RichTextBox does not
 * answer it. The control is found from its window handle through Mono's embedding API
 * (Control.FromHandle), and its text is drawn with libgdiplus into the DC, wrapped in the given
 * rectangle, each character in its own font and colour (read through the selection): lines and
 * words only, no paragraph formats.
 */
#include <stddef.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef struct { int left, top, right, bottom; } RECT;
typedef struct { void *hdc, *target; RECT rc, page; int cpMin, cpMax; } FORMATRANGE;
typedef struct { float x, y, w, h; } RectF;

/* Mono's embedding API, which the mono executable exports */
void *mono_threads_enter_gc_unsafe_region(void **stackdata);
void mono_threads_exit_gc_unsafe_region(void *cookie, void **stackdata);
void *mono_image_loaded(const char *name);
void *mono_class_from_name(void *image, const char *space, const char *name);
void *mono_class_get_method_from_name(void *klass, const char *name, int params);
void *mono_class_get_property_from_name(void *klass, const char *name);
void *mono_object_get_class(void *obj);
void *mono_object_isinst(void *obj, void *klass);
void *mono_object_unbox(void *obj);
void *mono_property_get_value(void *property, void *obj, void **params, void **exc);
void *mono_runtime_invoke(void *method, void *obj, void **params, void **exc);
uint16_t *mono_string_chars(void *s);
int mono_string_length(void *s);

/* libgdiplus */
int GdipMeasureString(void *graphics, const uint16_t *s, int length, void *font, const RectF *layout, void *format,
                      RectF *box, int *fitted, int *lines);
int GdipDrawString(void *graphics, const uint16_t *s, int length, void *font, const RectF *layout, void *format, void *brush);
int GdipCreateSolidFill(uint32_t argb, void **brush);
int GdipDeleteBrush(void *brush);
int GdipDeleteGraphics(void *graphics);
int GdipCreateFromHDC(void *dc, void **graphics);
int GdipCreateStringFormat(int flags, int language, void **format);
int GdipDeleteStringFormat(void *format);

void *logical_graphics(void *dc); /* gdi32.c */

/* The value of obj's property, or what its method without arguments returns (a struct's method
 * runs on the boxed value); NULL where it throws. */
static void *get(void *obj, const char *name)
{
    void *exc = NULL, *p = obj ? mono_class_get_property_from_name(mono_object_get_class(obj), name) : NULL;
    void *v = p ? mono_property_get_value(p, obj, NULL, &exc) : NULL;
    return exc ? NULL : v;
}
static void *call(void *obj, const char *name, int boxed)
{
    void *exc = NULL, *m = obj ? mono_class_get_method_from_name(mono_object_get_class(obj), name, 0) : NULL;
    void *v = m ? mono_runtime_invoke(m, boxed ? mono_object_unbox(obj) : obj, NULL, &exc) : NULL;
    return exc ? NULL : v;
}

static void *control_of(void *window);

/* The GDI+ font and the colour of character i, read through the control's selection. */
static void char_at(void *control, void *select, int i, void **font, uint32_t *color)
{
    int one = 1;
    void *args[] = { &i, &one }, *exc = NULL, *f, *c;
    mono_runtime_invoke(select, control, args, &exc);
    f = call(get(control, "SelectionFont"), "ToHfont", 0);
    c = call(get(control, "SelectionColor"), "ToArgb", 1);
    *font = f ? *(void **)mono_object_unbox(f) : NULL;
    *color = c ? *(uint32_t *)mono_object_unbox(c) : 0xFF000000u;
}

/* The end of the piece that starts at i: a word with the spaces after it, in one font and colour,
 * before end or a line break. */
static int piece_end(const uint16_t *s, void *const *fonts, const uint32_t *colors, int i, int end)
{
    int n = i + 1;
    while (n < end && s[n] != '\n' && fonts[n] == fonts[i] && colors[n] == colors[i] && (s[n - 1] != ' ' || s[n] == ' ')) n++;
    return n;
}

/* Draws (render != 0) or only measures the characters cpMin to cpMax (-1: the end) in rc, which
 * is in twips of the DC's logical units at 96 per inch (as GetDeviceCaps answers; the text is
 * measured in those units unscaled, as the editor measures it, whatever the DC's scale), and returns
 * the index of the first character that does not fit. Each character keeps its own font and
 * colour: a line holds the pieces (a word with its spaces, in one font and colour) that fit the
 * width, the spaces that end it left out of the fit as the editor leaves them, set on the line's
 * bottom. Managed objects are held only while the thread stays GC-unsafe, so that the collector
 * sees them here. */
__attribute__((visibility("hidden"))) intptr_t format_range(void *window, intptr_t render, const FORMATRANGE *fr)
{
    void *mark, *cookie = mono_threads_enter_gc_unsafe_region(&mark);
    void *control = control_of(window), *text, *from, *length, *exc = NULL, *g = NULL, *m = NULL, *format = NULL, *brush, **fonts;
    void *select = control ? mono_class_get_method_from_name(mono_class_from_name(mono_image_loaded("System.Windows.Forms"), "System.Windows.Forms", "TextBoxBase"), "Select", 2) : NULL;
    float left = fr->rc.left / 15.f, y = fr->rc.top / 15.f;
    RectF far = { 0, 0, 100000, 100000 }, at, box;
    int start = fr->cpMin, end, i, k, n, t, fitted, lines, selection[2];
    uint32_t *colors;
    const uint16_t space = ' ', *s;
    if (select && (text = get(control, "Text")) && (from = get(control, "SelectionStart")) && (length = get(control, "SelectionLength"))
        && !GdipCreateFromHDC(fr->hdc, &m) && (g = logical_graphics(fr->hdc))
        && !GdipCreateStringFormat(0x1800 /* no wrap, trailing spaces measured */, 0, &format)) {
        void *args[] = { &selection[0], &selection[1] };
        selection[0] = *(int *)mono_object_unbox(from);
        selection[1] = *(int *)mono_object_unbox(length);
        s = mono_string_chars(text);
        end = fr->cpMax < 0 || fr->cpMax > mono_string_length(text) ? mono_string_length(text) : fr->cpMax;
        start = start < 0 ? 0 : start > end ? end : start;
        fonts = malloc((end + 1) * sizeof *fonts);
        colors = malloc((end + 1) * sizeof *colors);
        for (i = start; i < end; i++) char_at(control, select, i, &fonts[i], &colors[i]);
        mono_runtime_invoke(select, control, args, &exc);
        while (start < end) {
            float x = left, line = 0;
            for (k = start; k < end && s[k] != '\n'; k = n) {
                n = piece_end(s, fonts, colors, k, end);
                for (t = n; t > k + 1 && s[t - 1] == ' '; t--) {}
                GdipMeasureString(m, s + k, t - k, fonts[k], &far, format, &box, &fitted, &lines);
                if (x > left && x + box.w > fr->rc.right / 15.f) break;
                GdipMeasureString(m, s + k, n - k, fonts[k], &far, format, &box, &fitted, &lines);
                x += box.w;
                line = box.h > line ? box.h : line;
            }
            if (line == 0 && !GdipMeasureString(m, &space, 1, fonts[start], &far, format, &box, &fitted, &lines)) line = box.h;
            if (y + line > fr->rc.bottom / 15.f) break;
            for (i = start, x = left; render && i < k; i = n, x += box.w) {
                n = piece_end(s, fonts, colors, i, k);
                GdipMeasureString(m, s + i, n - i, fonts[i], &far, format, &box, &fitted, &lines);
                at = (RectF){ x, y + line - box.h, far.w, far.h };
                if (!GdipCreateSolidFill(colors[i], &brush)) {
                    GdipDrawString(g, s + i, n - i, fonts[i], &at, format, brush);
                    GdipDeleteBrush(brush);
                }
            }
            y += line;
            start = k < end && s[k] == '\n' ? k + 1 : k;
        }
        free(fonts);
        free(colors);
    }
    if (format) GdipDeleteStringFormat(format);
    if (g) GdipDeleteGraphics(g);
    if (m) GdipDeleteGraphics(m);
    mono_threads_exit_gc_unsafe_region(cookie, &mark);
    return g ? start : 0;
}

static void *control_of(void *window)
{
    void *forms = mono_image_loaded("System.Windows.Forms"), *args[] = { &window }, *exc = NULL, *control = NULL;
    if (forms) control = mono_runtime_invoke(mono_class_get_method_from_name(mono_class_from_name(forms, "System.Windows.Forms", "Control"), "FromHandle", 1), NULL, args, &exc);
    return control && !exc && mono_object_isinst(control, mono_class_from_name(forms, "System.Windows.Forms", "RichTextBox")) ? control : NULL;
}

/* EM_GETCHARFORMAT: fills the CHARFORMAT2 at cf with the selection's font (the control's where the
 * selection mixes fonts): face, size in twips, bold, italic, underline and strikeout (the same bits
 * in FontStyle), colour and character set. The face name is UTF-16 where the caller's structure
 * has room for it (cbSize 116), else UTF-8. */
__attribute__((visibility("hidden"))) intptr_t char_format(void *window, uint8_t *cf)
{
    void *mark, *cookie = mono_threads_enter_gc_unsafe_region(&mark);
    void *control = control_of(window), *font = NULL, *name = NULL, *size, *style, *color, *charset;
    int ok = 0;
    if (control && ((font = get(control, "SelectionFont")) || (font = get(control, "Font"))) && (name = get(font, "Name"))
        && (size = get(font, "SizeInPoints")) && (style = get(font, "Style")) && (charset = get(font, "GdiCharSet"))
        && (color = call(get(control, "SelectionColor"), "ToArgb", 1))) {
        uint32_t argb = *(uint32_t *)mono_object_unbox(color), mask = 0xE800000Fu, effects = *(uint32_t *)mono_object_unbox(style) & 15;
        int32_t twips = (int32_t)(*(float *)mono_object_unbox(size) * 20), colorref = ((argb >> 16) & 0xFF) | (argb & 0xFF00) | ((argb & 0xFF) << 16);
        uint16_t *chars = mono_string_chars(name);
        int n = mono_string_length(name), wide = *(int32_t *)cf >= 116, i;
        memcpy(cf + 4, &mask, 4); memcpy(cf + 8, &effects, 4); memcpy(cf + 12, &twips, 4); memcpy(cf + 20, &colorref, 4);
        cf[24] = *(uint8_t *)mono_object_unbox(charset);
        for (i = 0; i < 32; i++) {
            uint16_t c = i < n && i < 31 ? chars[i] : 0;
            if (wide) memcpy(cf + 26 + 2 * i, &c, 2); else cf[26 + i] = c < 128 ? (uint8_t)c : '?';
        }
        ok = 1;
    }
    mono_threads_exit_gc_unsafe_region(cookie, &mark);
    return ok;
}

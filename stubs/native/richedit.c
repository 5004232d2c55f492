/*
 * Stand-in under Mono on Linux for the rich-edit control messages EM_FORMATRANGE and
 * EM_GETCHARFORMAT (the selection's font, read back): the rich-edit control is part of Windows, and Mono's RichTextBox does not
 * answer it. The control is found from its window handle through Mono's embedding API
 * (Control.FromHandle), and its text is drawn with libgdiplus into the DC, wrapped in the given
 * rectangle, in the control's font and colour: no rich-text layout. (Mono's RichTextBox itself
 * drops the runs' own fonts and colours when its window is made.)
 */
#include <stddef.h>
#include <stdint.h>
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

/* Draws (render != 0) or only measures the characters cpMin to cpMax (-1: the end) in rc, which
 * is in twips of the DC's logical units at 96 per inch (as GetDeviceCaps answers), and returns
 * the index of the first character that does not fit. Managed objects are held only while the
 * thread stays GC-unsafe, so that the collector sees them here. */
__attribute__((visibility("hidden"))) intptr_t format_range(void *window, intptr_t render, const FORMATRANGE *fr)
{
    void *mark, *cookie = mono_threads_enter_gc_unsafe_region(&mark);
    void *forms = mono_image_loaded("System.Windows.Forms"), *args[] = { &window }, *exc = NULL;
    void *control = NULL, *text, *font, *color, *g = NULL, *brush = NULL;
    RectF layout = { fr->rc.left / 15.f, fr->rc.top / 15.f, (fr->rc.right - fr->rc.left) / 15.f, (fr->rc.bottom - fr->rc.top) / 15.f }, box;
    int start = fr->cpMin, end = 0, fitted = 0, lines;
    if (forms) control = mono_runtime_invoke(mono_class_get_method_from_name(mono_class_from_name(forms, "System.Windows.Forms", "Control"), "FromHandle", 1), NULL, args, &exc);
    if (control && !exc && mono_object_isinst(control, mono_class_from_name(forms, "System.Windows.Forms", "RichTextBox"))
        && (text = get(control, "Text")) && (font = call(get(control, "Font"), "ToHfont", 0))
        && (color = call(get(control, "ForeColor"), "ToArgb", 1)) && (g = logical_graphics(fr->hdc))) {
        end = fr->cpMax < 0 || fr->cpMax > mono_string_length(text) ? mono_string_length(text) : fr->cpMax;
        start = start < 0 ? 0 : start > end ? end : start;
        GdipMeasureString(g, mono_string_chars(text) + start, end - start, *(void **)mono_object_unbox(font), &layout, NULL, &box, &fitted, &lines);
        if (render && !GdipCreateSolidFill(*(uint32_t *)mono_object_unbox(color), &brush)) {
            GdipDrawString(g, mono_string_chars(text) + start, end - start, *(void **)mono_object_unbox(font), &layout, NULL, brush);
            GdipDeleteBrush(brush);
        }
        GdipDeleteGraphics(g);
    }
    mono_threads_exit_gc_unsafe_region(cookie, &mark);
    return g ? start + fitted : 0;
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

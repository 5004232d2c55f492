/*
 * Draws pages or lists of objects onto a Graphics surface. It holds its own background color,
 * page, zoom, world transform and animation flag. The three draw methods share the same scale,
 * quality, icon, image-target and transform parameters, and differ only in drawing one object, a
 * list of objects, or a whole page.
 */
using System;
using EldeVel.Model.Abstractions;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

namespace EldeVel.Model.Interface
{
    public interface IDocumentDrawer : IDisposable
    {
        Color BgColor { get; set; }
        Page Page { get; set; }
        Matrix WorldTransform { get; set; }
        float Zoom { get; set; }
        bool AnimationFlg { get; set; }
        void DrawObject(ObjectWithProperties obj, Graphics graphics, float scale,
                      bool isHighQuality, bool shouldDrawIcons, bool drawToImage, Matrix world);

        void DrawObjects(IList<ObjectWithProperties> objects, Graphics graphics, float scale,
                       bool isHighQuality, bool shouldDrawIcons, bool drawToImage, Matrix world);

        void DrawPage(Page page, Graphics graphics, float scale, bool isHighQuality,
                       bool shouldDrawIcons, bool drawToImage, Matrix world);
    }
}

/*
 * Resizes every selected object except lines by one mouse drag, either freely per axis or, for
 * groups and the SizeBoth style, keeping each object's width-to-height ratio. The constructor
 * snapshots scale, position and rich text of the originals and makes clones.
 * ProcessNewObjectOutline applies the drag to those clones as a live preview while the originals
 * are hidden from the selection. Execute repeats the same arithmetic into the new-value arrays,
 * and FinalizeExecute writes them to the originals. Execute then disposes the clones and records
 * an undo point. Cancel removes the previews and lets the base revert through the undo stack.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using EldeVel.Model.Abstractions;
using System.Windows.Forms;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Localization;

namespace EldeVel.Model.Commands
{
    sealed class SizeAllWidthHeightCommand : BasePageCommand
    {
        /// <summary>
        /// Real selected objects. Every per-object array below is indexed in parallel with this
        /// list, and m_VisibleObjects holds clones in the same order.
        /// </summary>
        private List<ObjectWithProperties> m_OldObjects;
        /// <summary>
        /// Old and new arrays start equal. Entries for null objects and lines keep their default
        /// zero and are never scaled.
        /// </summary>
        private float[] m_PosXold;
        private float[] m_PosYold;
        private float[] m_PosXnew;
        private float[] m_PosYnew;
        private float[] m_ScaleXold;
        private float[] m_ScaleYold;
        private float[] m_ScaleXnew;
        private float[] m_ScaleYnew;
        /// <summary>
        /// Figure the mouse was pressed on. Construction fails without it.
        /// </summary>
        private readonly ObjectWithProperties m_MainObject;
        /// <summary>
        /// Preview clones drawn while dragging. They are disposed and the list is cleared once
        /// Execute finishes.
        /// </summary>
        private List<ObjectWithProperties> m_VisibleObjects;
        /// <summary>
        /// Rich text of Text objects or of text inside FilledObjects. Entries are null where no
        /// text object exists.
        /// </summary>
        private readonly string[] m_OldRTF;
        private readonly string[] m_NewRTF;
        private readonly CommandStyle m_Style;

        public SizeAllWidthHeightCommand( Page pPage, Selection pSelection, CommandStyle pCommandStyle )
            : base( CommandName.Size , pPage )
        {
            CurrentSelection = pSelection;
            m_OldObjects = new List<ObjectWithProperties>( pSelection );
            m_MainObject = pSelection.MousePressedFigure;
            if ( m_MainObject == null )
            {
                throw new ArgumentNullException();
            }

            m_VisibleObjects = new List<ObjectWithProperties>();
            foreach ( ObjectWithProperties obj in m_OldObjects )
            {
                // Clones are taken in selection order, which keeps index i of this list matched to
                // index i of m_OldObjects.
                m_VisibleObjects.Add( obj.Clone() );
            }
            foreach ( ObjectWithProperties obj in m_VisibleObjects )
            {
                obj.RenewMediaRegion(); 
            }

            m_ScaleXold = new float[ m_OldObjects.Count ];
            m_ScaleYold = new float[ m_OldObjects.Count ];
            m_ScaleXnew = new float[ m_OldObjects.Count ];
            m_ScaleYnew = new float[ m_OldObjects.Count ];
            m_PosXold = new float[ m_OldObjects.Count ];
            m_PosYold = new float[ m_OldObjects.Count ];
            m_PosXnew = new float[ m_OldObjects.Count ];
            m_PosYnew = new float[ m_OldObjects.Count ];
            m_OldRTF = new string[ m_OldObjects.Count ];
            m_NewRTF = new string[ m_OldObjects.Count ];
            for ( int i = 0; i < m_OldObjects.Count; i++ )
            {
                ObjectWithProperties obj = m_OldObjects[ i ];
                if(obj!=null && !(obj is Line))
                {
                    m_ScaleXold[ i ] = obj.Scale.X;
                    m_ScaleYold[ i ] = obj.Scale.Y;
                    m_ScaleXnew[ i ] = obj.Scale.X;
                    m_ScaleYnew[ i ] = obj.Scale.Y;
                    m_PosXold[ i ] = obj.Position.X;
                    m_PosYold[ i ] = obj.Position.Y;
                    m_PosXnew[ i ] = obj.Position.X;
                    m_PosYnew[ i ] = obj.Position.Y;

                    if (obj is Text)
                    {
                        Text txt = (Text)obj;
                        if (txt.AbstractTextualObject != null)
                        {
                            m_OldRTF[i] = txt.AbstractTextualObject.RTFText;
                            m_NewRTF[i] = txt.AbstractTextualObject.RTFText;
                        }
                    }
                    else if (obj is FilledObject)
                    {
                        FilledObject filledObj = (FilledObject)obj;
                        AbstractTextualObject textObj = filledObj.AbstractTextualObject;
                        if (textObj != null)
                        {
                            m_OldRTF[i] = textObj.RTFText;
                            m_NewRTF[i] = textObj.RTFText;
                        }
                    }
                }
            }
            m_Style = pCommandStyle;

            // Bounds before resizing are added to the region to repaint, so the area the objects
            // leave is redrawn.
            AbstractRectangle rectUp = ObjectWithProperties.GetBoundFor( m_OldObjects );

            UpdateRegion.Add( rectUp );
        }
        protected override void InitializeNewObjectOutline()
        {
            base.InitializeNewObjectOutline();

            // The base takes the undo point first, then the clones replace the real objects on
            // screen.
            this.ShowTempObjHideSelection( m_VisibleObjects );
        }

        public override void Cancel()
        {
            // Previews must be removed and the originals reselected before the base reverts the
            // page.
            RestoreSelection( m_VisibleObjects, m_OldObjects );
            base.Cancel();
        }

        protected override void UninitializeNewObjectOutline()
        {
            m_CurPage.RemoveTemporaryObjects( m_VisibleObjects );

            base.UninitializeNewObjectOutline();
        }

        public override bool CanExecute( PointF pPoint1, PointF pPoint2 )
        {
            // Besides the base check, requires both object lists and the page to exist.
            return base.CanExecute( pPoint1, pPoint2 ) && 
                (!(m_OldObjects==null) && !(m_VisibleObjects==null) && m_CurPage!=null );
        }

        public override void Execute( PointF pPoint1, PointF pPoint2 )
        {
            float x = 0;

            // Drag vector in page coordinates. It is rebuilt for each object because it is
            // transformed in place.
            PointF[] vector = new PointF[ 1 ]{ new PointF( pPoint2.X - pPoint1.X, pPoint2.Y - pPoint1.Y )};
            Matrix m = new Matrix();
            for ( int i = 0; i < m_OldObjects.Count; i++ )
            {
                ObjectWithProperties obj = m_OldObjects[ i ];
                if ( !(obj is Line) )
                {
                    vector[ 0 ].X = pPoint2.X - pPoint1.X;
                    vector[0].Y = pPoint2.Y - pPoint1.Y;
                    m.Reset();
                    // Rotating by the negative angle turns the drag into the object's own axes, so
                    // it lines up with the unrotated frame.
                    m.RotateAt( -obj.Angle, new PointF( 0, 0 ), MatrixOrder.Append );
                    m.TransformPoints( vector );

                    // A horizontally flipped object grows in the opposite X direction. In a
                    // right-to-left locale the rule is reversed, so the X component is negated
                    // when the object is not flipped.
                    if ( Locale.IsRightToLeft )
                    {
                        if ( !obj.FlippedH )
                        {
                            vector[ 0 ].X = -vector[ 0 ].X;
                        }
                    }
                    else if ( obj.FlippedH )
                    {
                        vector[ 0 ].X = -vector[ 0 ].X;
                    }

                    if ( obj.FlippedV )
                    {
                        vector[ 0 ].Y = -vector[ 0 ].Y;
                    }

                    #region Changing scale
                    // Frame.Point2 is used as the unscaled size; multiplying it by the old scale
                    // gives the size on screen.
                    float oldw = m_OldObjects[ i ].Frame.Point2.X;
                    float oldh = m_OldObjects[i].Frame.Point2.Y;

                    // Proportional branch: the width change is derived from the height change
                    // scaled by width/height. For example, frame 200x100, scale 1 and 1, drag dy
                    // 10 gives x = 10*200/100 = 20, so scaleX = (200+20)/200 = 1.1 and scaleY =
                    // (100+10)/100 = 1.1.
                    if ( obj is Group || m_Style == CommandStyle.SizeBoth )
                    {
                        float newWidthWithoutScale = obj.Frame.Point2.X;
                        float newHeight = obj.Frame.Point2.Y * m_ScaleYold[ i ];

                        if ( newHeight != 0 )
                        {
                            x = vector[ 0 ].Y * ( ( newWidthWithoutScale ) * m_ScaleXold[ i ] ) / ( newHeight );
                        }
                        else
                        {
                            // With zero height no ratio exists, so the raw horizontal drag is
                            // used.
                            x = vector[ 0 ].X;
                        }

                        float oldWidth = ( oldw * m_ScaleXold[ i ] );
                        
                        // A zero-width frame cannot yield a scale, so the old scale is kept.
                        if ( oldw != 0 )
                        {
                            m_ScaleXnew[ i ] = ( oldWidth + x ) / oldw;
                        }
                        else
                        {
                            m_ScaleXnew[ i ] = m_ScaleXold[ i ];
                        }
                        // The derived width change replaces the X drag so the position shift below
                        // matches the proportional resize.
                        vector[ 0 ].X = x;
                        if ( oldh != 0 )
                        {
                            m_ScaleYnew[ i ] = ( oldh * m_ScaleYold[i] + vector[ 0 ].Y ) / ( oldh );
                        }
                        else
                        {
                            m_ScaleYnew[ i ] = m_ScaleYold[ i ];
                        }
                    }
                    else
                    {
                        // Free branch: each axis grows by its own drag component. For example,
                        // width 100 at scale 1 dragged by 20 gives (100+20)/100 = 1.2.
                        if ( oldw != 0 )
                        {
                            m_ScaleXnew[ i ] = ( oldw * m_ScaleXold[ i ] + vector[ 0 ].X ) / ( oldw );
                        }
                        else
                        {
                            m_ScaleXnew[ i ] = m_ScaleXold[ i ];
                        }
                        if (oldh != 0)
                        {
                            m_ScaleYnew[i] = (oldh * m_ScaleYold[i] + vector[0].Y) / (oldh);
                        }
                        else
                        {
                            m_ScaleYnew[i] = m_ScaleYold[i];
                        }
                    }
                    #endregion

                    // Flip negations are undone and the vector is rotated back to page axes before
                    // the position is moved.
                    if ( Locale.IsRightToLeft )
                    {
                        if ( !obj.FlippedH )
                        {
                            vector[ 0 ].X = -vector[ 0 ].X;
                        }
                    }
                    else if ( obj.FlippedH )
                    {
                        vector[ 0 ].X = -vector[ 0 ].X;
                    }

                    if ( obj.FlippedV )
                    {
                        vector[ 0 ].Y = -vector[ 0 ].Y;
                    }

                    m.Reset();
                    m.RotateAt( obj.Angle, new PointF( 0, 0 ) );
                    m.TransformPoints( vector );

                    #region Changing position
                    {
                        // The position moves by half the rotated size change.
                        m_PosXnew[ i ] = m_PosXold[ i ] + vector[ 0 ].X / 2;
                        m_PosYnew[ i ] = m_PosYold[ i ] + vector[ 0 ].Y / 2;
                    }
                    #endregion

                    #region Changing RTF
                    // Only proportional sizing rescales fonts, using the absolute new-to-old X
                    // scale ratio. A scale going from 1 to 1.5 enlarges text by a factor of 1.5.
                    if ( m_Style == CommandStyle.SizeBoth )
                    {
                        if ( obj is Text || obj is FilledObject )
                        {
                            AbstractTextualObject abTextObj;
                            if ( obj is Text )
                            {
                                abTextObj = ( (Text)obj ).AbstractTextualObject;
                            }
                            else
                            {
                                abTextObj = ( (FilledObject)obj ).AbstractTextualObject;
                            }

                            if ( abTextObj != null )
                            {
                                if ( m_ScaleXold[ i ] != 0 )
                                {
                                    m_NewRTF[ i ] = RTFFormater.IncreaseFontSize( abTextObj.RTFText, System.Math.Abs( m_ScaleXnew[ i ] / m_ScaleXold[ i ] ) );
                                }
                            }
                        }
                    }
                    #endregion
                }
            }

            m.Dispose();

            // Nothing is applied to the real objects until FinalizeExecute has written the
            // computed arrays.
            this.FinalizeExecute( null );

            base.Execute( pPoint1, pPoint2 );

            // Bounds after resizing join the earlier bounds and are merged into one repaint
            // rectangle.
            AbstractRectangle rectNow = ObjectWithProperties.GetSelectionBoundFor(m_OldObjects);
            UpdateRegion.Add(rectNow);
            UnionUpdateRectangles();
            List<ObjectWithProperties> tmpList = new List< ObjectWithProperties >();
            // Preview clones, flattened through GetUngroupedObjects, are disposed here because the
            // command no longer needs them.
            Utility.GetUngroupedObjects(m_VisibleObjects, tmpList, true);
            foreach( ObjectWithProperties obj in tmpList )
            {
                obj.Dispose();
            }

            m_VisibleObjects.Clear();
            System.GC.Collect();

            // The second argument differs from the undo point taken at outline start; its meaning
            // is not visible here.
            m_CurPage.UndoRedoStack.CreateUndoPoint( this, true );
        }

        /// <summary>
        /// Runs for each preview update. It recomputes every clone from the stored old values, so
        /// repeated calls do not accumulate changes.
        /// </summary>
        protected override void ProcessNewObjectOutline( IView pView, IEngine pEngine, PointF pPoint1, PointF pPoint2 )
        {
            // Originals leave the selection so only the resized clones show while dragging.
            ExcludeFromSelection( m_OldObjects );

            float x = 0;

            PointF[] vector = new PointF[ 1 ]{ new PointF( pPoint2.X - pPoint1.X, pPoint2.Y - pPoint1.Y )};

            Matrix m = new Matrix();
            AbstractTextualObject[] abstractTextualObjects = new AbstractTextualObject[m_VisibleObjects.Count];
            for ( int i = 0; i < m_VisibleObjects.Count; i++ )
            {
                ObjectWithProperties obj = m_VisibleObjects[ i ];
                if ( !(obj is Line) )
                {
                    vector[ 0 ].X = pPoint2.X - pPoint1.X;
                    vector[0].Y = pPoint2.Y - pPoint1.Y;
                    m.Reset();
                    m.RotateAt( -obj.Angle, new PointF( 0, 0 ), MatrixOrder.Append );
                    m.TransformPoints( vector );

                    if ( Locale.IsRightToLeft )
                    {
                        if ( !obj.FlippedH )
                        {
                            vector[ 0 ].X = -vector[ 0 ].X;
                        }
                    }
                    else if ( obj.FlippedH )
                    {
                        vector[ 0 ].X = -vector[ 0 ].X;
                    }

                    if ( obj.FlippedV )
                    {
                        vector[ 0 ].Y = -vector[ 0 ].Y;
                    }

                    #region Changing scale
                    // Sizes come from the originals, not the clones, because the clones' scale was
                    // already changed by earlier preview calls.
                    float oldw = m_OldObjects[ i ].Frame.Point2.X;
                    float oldh = m_OldObjects[ i ].Frame.Point2.Y;

                    float scaleX, scaleY;
                    if ( obj is Group || m_Style == CommandStyle.SizeBoth )
                    {
                        float newWidthWithoutScale = obj.Frame.Point2.X;
                        float newHeight = obj.Frame.Point2.Y * m_ScaleYold[ i ];

                        if ( newHeight != 0 )
                        {
                            x = vector[ 0 ].Y * ( ( newWidthWithoutScale ) * m_ScaleXold[ i ] ) / ( newHeight );
                        }
                        else
                        {
                            x = vector[ 0 ].X;
                        }

                        float oldWidth = ( oldw * m_ScaleXold[ i ] );
                        
                        if ( oldw != 0 )
                        {
                            scaleX = ( oldWidth + x ) / oldw;
                        }
                        else
                        {
                            scaleX = m_ScaleXold[ i ];
                        }
                        vector[ 0 ].X = x;
                        if ( oldh != 0 )
                        {
                            scaleY = ( oldh * m_ScaleYold[i] + vector[ 0 ].Y ) / (oldh  );
                        }
                        else
                        {
                            scaleY = m_ScaleYold[ i ];
                        }
                    }
                    else
                    {
                        if ( oldw != 0 )
                        {
                            scaleX = ( oldw * m_ScaleXold[ i ] + vector[ 0 ].X ) / ( oldw );
                        }
                        else
                        {
                            scaleX = m_ScaleXold[ i ];
                        }
                        if (oldh != 0)
                        {
                            scaleY = (oldh * m_ScaleYold[i] + vector[0].Y) / (oldh);
                        }
                        else
                        {
                            scaleY = m_ScaleYold[i];
                        }
                    }
                    // Unlike Execute, the result is written straight to the clone for display.
                    obj.Scale = new PointF( scaleX, scaleY );
                    #endregion

                    if ( Locale.IsRightToLeft )
                    {
                        if ( !obj.FlippedH )
                        {
                            vector[ 0 ].X = -vector[ 0 ].X;
                        }
                    }
                    else if ( obj.FlippedH )
                    {
                        vector[ 0 ].X = -vector[ 0 ].X;
                    }

                    if ( obj.FlippedV )
                    {
                        vector[ 0 ].Y = -vector[ 0 ].Y;
                    }

                    m.Reset();
                    m.RotateAt( obj.Angle, new PointF( 0, 0 ) );
                    m.TransformPoints( vector );

                    #region Changing position
                    {
                        // Position is derived from the stored old position, not the clone's
                        // current one, for the same reason as the scale.
                        obj.Position = new PointF( m_PosXold[ i ] + vector[ 0 ].X / 2, m_PosYold[ i ] + vector[ 0 ].Y / 2 );
                    }
                    #endregion

                    #region Changing RTF
                    if ( m_Style == CommandStyle.SizeBoth )
                    {
                        if ( obj is Text || obj is FilledObject )
                        {
                            AbstractTextualObject abTextObj;
                            if ( obj is Text )
                            {
                                abTextObj = ( (Text)obj ).AbstractTextualObject;
                            }
                            else
                            {
                                abTextObj = ( (FilledObject)obj ).AbstractTextualObject;
                            }

                            if ( abTextObj != null )
                            {
                                // A copy of the text object is kept before the font is enlarged.
                                // It is put back after the repaint so the next call starts from
                                // the unenlarged text.
                                abstractTextualObjects[i] = abTextObj.Clone();
                                if ( m_ScaleXold[ i ] != 0 )
                                {
                                    abTextObj.RTFText = RTFFormater.IncreaseFontSize( abTextObj.RTFText, System.Math.Abs( obj.Scale.X / m_ScaleXold[ i ] ) );
                                }
                            }
                        }
                    }
                    #endregion
                }
            }

            m.Dispose();

            // The clones' area is invalidated while they still carry the enlarged font.
            pEngine.InvalidateRegion(pView, m_CurPage, ObjectWithProperties.GetSelectionBoundFor( m_VisibleObjects ));

            // Swaps each saved copy back in, leaving the clone's text in its state from before
            // this call.
            if (m_Style == CommandStyle.SizeBoth)
            {
                for (int i = 0; i < m_VisibleObjects.Count; i++)
                {
                    ObjectWithProperties obj = m_VisibleObjects[i];
                    if (obj is Text || obj is FilledObject)
                    {
                        AbstractTextualObject abTextObj;
                        if (obj is Text)
                        {
                            Text txtObj = (Text)obj;
                            abTextObj = txtObj.AbstractTextualObject;
                            if (abTextObj != null)
                            {
                                txtObj.AbstractTextualObject = abstractTextualObjects[i];
                            }
                        }
                        else
                        {
                            FilledObject fObj = (FilledObject)obj;
                            abTextObj = fObj.AbstractTextualObject;
                            if (abTextObj != null)
                            {
                                fObj.AbstractTextualObject = abstractTextualObjects[i];
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Public so the finished values can be applied from outside Execute as well. pView is not
        /// used here.
        /// </summary>
        public void FinalizeExecute( IView pView )
        {
            for ( int i = 0; i < m_OldObjects.Count; i++ )
            {
                ObjectWithProperties obj = m_OldObjects[ i ];

                // A new scale whose sign is opposite to the current one means the drag crossed the
                // opposite edge, so the flip flag is toggled. Lines have a stored new scale of 0,
                // so the product is 0 and they are never flipped.
                if ( m_ScaleXnew[ i ] * obj.Scale.X < 0 )
                {
                    obj.FlippedH = !obj.FlippedH;
                }
                if ( m_ScaleYnew[ i ] * obj.Scale.Y < 0 )
                {
                    obj.FlippedV = !obj.FlippedV;
                }

                if ( !( obj is Line ) )
                {
                    obj.Scale = new PointF( m_ScaleXnew[ i ], m_ScaleYnew[ i ] );
                    obj.Position = new PointF( m_PosXnew[ i ], m_PosYnew[ i ] );

                    if ( obj is Text )
                    {
                        AbstractTextualObject abTextObj = ( (Text)obj ).AbstractTextualObject;
                        if ( abTextObj != null )
                        {
                            abTextObj.RTFText = m_NewRTF[ i ];
                        }
                    }
                    else if(obj is FilledObject)
                    {
                        AbstractTextualObject abTextObj = ( (FilledObject)obj ).AbstractTextualObject;
                        if ( abTextObj != null )
                        {
                            abTextObj.RTFText = m_NewRTF[ i ];
                        }
                    }
                }
            }
            // Originals return to the selection now that they hold their final size.
            RestoreSelection( m_OldObjects );
        }  

        /// <summary>
        /// Merges all pending repaint rectangles into their bounding union. For example,
        /// (0,0,10,10) and (5,5,10,10) become (0,0,15,15). An empty region is left as it is.
        /// </summary>
        private void UnionUpdateRectangles()
        {
            if ( UpdateRegion.Count == 0 )
            {
                return;
            }

            RectangleF result = UpdateRegion[ 0 ];
            for ( int i = 1; i < UpdateRegion.Count; i++ )
            {
                result = RectangleF.Union( result, UpdateRegion[ i ] );
            }

            UpdateRegion.Clear();
            UpdateRegion.Add( result );
        }
    }
}

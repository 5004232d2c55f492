namespace EldeVel.Model.Commands
{
	using System;
	using System.Drawing;

	using EldeVel.Model.Abstractions;
	using EldeVel.Utility;


	/// <summary>
	/// Command for modifying page.
	/// </summary>
	public sealed class ModifyPageCommand : BasePageCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ModifyPageCommand"/> class.
		/// </summary>
		/// <param name="page">
		/// Current page.
		/// </param>
		public ModifyPageCommand(Page page)
			: base(CommandName.ModifyPage, page)
		{
		}

		/// <summary>
		/// The can execute.
		/// </summary>
		/// <param name="point1">
		/// The point 1.
		/// </param>
		/// <param name="point2">
		/// The point 2.
		/// </param>
		/// <returns>
		/// The <see cref="bool"/>.
		/// </returns>
		public override bool CanExecute(PointF point1, PointF point2)
		{
			return false;
		}

		/// <summary>
		/// The can execute.
		/// </summary>
		/// <param name="argument">
		/// The argument.
		/// </param>
		/// <returns>
		/// The <see cref="bool"/>.
		/// </returns>
		public override bool CanExecute(Object argument)
		{
			// The page must be set and the argument must be a ModifyPageArgument, because Execute
			// casts it without checking.
			return base.CanExecute(argument) && argument is ModifyPageArgument && m_CurPage != null;
		}

		/// <summary>
		/// The execute.
		/// </summary>
		/// <param name="point1">
		/// The point 1.
		/// </param>
		/// <param name="point2">
		/// The point 2.
		/// </param>
		/// <exception cref="InvalidOperationException">
		/// </exception>
		public override void Execute(PointF point1, PointF point2)
		{
			// Page changes need a ModifyPageArgument, so the point-based entry always throws.
			throw new InvalidOperationException("Execute(object) method should be used.");
		}

		/// <summary>
		/// The execute.
		/// </summary>
		/// <param name="argument">
		/// The argument.
		/// </param>
		public override void Execute(Object argument)
		{
			var info = (ModifyPageArgument)argument;

			bool undoChanges;
			// Colors are compared by ToArgb, so a named color and an equal ARGB value count as the
			// same. The background image is compared by reference, not content.
			if (info.PageSize.Height != m_CurPage.Frame.Point2.Y ||
				info.PageSize.Width != m_CurPage.Frame.Point2.X ||
				info.PageCaption != m_CurPage.Caption ||
				info.BackgroudColor.ToArgb() != m_CurPage.BackgroundColor.ToArgb() ||
				!ReferenceEquals(info.BackgroundImageSource, m_CurPage.BackgroundImageSource))
			{
				undoChanges = true;
			}
			else
			{
				undoChanges = false;
			}

			if (undoChanges)
			{
				m_CurPage.Caption = info.PageCaption;
				m_CurPage.BackgroundColor = info.BackgroudColor;
				m_CurPage.BackgroundImageSource = info.BackgroundImageSource;
				// The frame is rebuilt from the origin, so the page size is stored as the frame's
				// second corner.
				m_CurPage.Frame = new AbstractRectangle(PointF.Empty, new PointF(info.PageSize.Width, info.PageSize.Height));
				// An undo point is recorded only when something really changed.
				m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
			}
			else
			{
				// With nothing changed, the command cancels and leaves no undo entry.
				Cancel();
			}
		}

		/// <summary>
		/// The modify page argument.
		/// </summary>
		public class ModifyPageArgument
		{
			/// <summary>
			/// Initializes a new instance of the <see cref="ModifyPageArgument"/> class.
			/// </summary>
			/// <param name="pageSize">
			/// The page size.
			/// </param>
			/// <param name="pageCaption">
			/// The page caption.
			/// </param>
			/// <param name="backgroudColor">
			/// The background color.
			/// </param>
			/// <param name="backgroundImageSource">
			/// The background Image Source.
			/// </param>
			public ModifyPageArgument(Size pageSize, string pageCaption, Color backgroudColor, ImageBlobSource backgroundImageSource)
			{
				BackgroudColor = backgroudColor;
				BackgroundImageSource = backgroundImageSource;
				PageSize = pageSize;
				PageCaption = pageCaption;
			}

			/// <summary>
			/// Gets the backgroud color.
			/// </summary>
			public Color BackgroudColor { get; private set; }

			/// <summary>
			/// Gets the background image source.
			/// </summary>
			public ImageBlobSource BackgroundImageSource { get; private set; }

			/// <summary>
			/// Gets the page caption.
			/// </summary>
			public String PageCaption { get; private set; }

			/// <summary>
			/// Gets the page size.
			/// </summary>
			public Size PageSize { get; private set; }
		}
	}
}

namespace EldeVel.Utility
{
	public enum ShapeType
	{
		Circle,
		Square,
		IsoscelesTriangle,
		RoundNote,
		RectNote,
		RightTriangle,
		Hexagon,
		RoundedSquare,
		Rhomb,
		CuttedSquare,
		Parallelogram,
		Trapezium,
		SingleArrow,
		DoubleArrow,
		Star,
		Cylinder,
		Cube,
        Sun,
        RoundBrackets,
        BracketsWithRoundedCorners,
        Braces
	}
}

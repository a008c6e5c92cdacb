// Stand-in for Vectrosity's line drawing (VectorLine, Vector, VectorManager), a renderer: a line keeps
// the points and colour it is given, and nothing is drawn.
using UnityEngine;

public class VectorLine
{
	public string name;
	public Vector3[] points3;
	public Color color = Color.white;

	public VectorLine(string lineName, Vector3[] linePoints, Material lineMaterial, float width)
	{
		name = lineName;
		points3 = linePoints;
	}
}

public static class Vector
{
	public static void SetColor(VectorLine line, Color color)
	{
		line.color = color;
	}

	public static void ZeroPointsInLine(VectorLine line)
	{
		for (int i = 0; i < line.points3.Length; i++)
		{
			line.points3[i] = Vector3.zero;
		}
	}
}

public static class VectorManager
{
	public static bool useDrawLine3D;
}

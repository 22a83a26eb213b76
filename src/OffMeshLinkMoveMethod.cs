/// <summary>
/// Ways to cross an off-mesh link: teleport, normal speed, a parabola or a curve.
/// </summary>
public enum OffMeshLinkMoveMethod
{
	Teleport,
	NormalSpeed,
	Parabola,
	Curve
}

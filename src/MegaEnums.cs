/*
 * Option sets for mesh deformers: axes, falloff curves, interpolation, integrators, hose shapes
 * and materials, plus a context struct passed to modifiers. Every enum counts up from 0 in
 * declaration order except MegaModChannel.
 */
using UnityEngine;

public enum MegaAffect
{
	X,
	Y,
	Z,
	XY,
	XZ,
	YZ,
	XYZ,
	None,
}

public enum MegaAlter
{
	Offset,
	Scale,
	Both,
}

public enum MegaAxis
{
	X,
	Y,
	Z,
}

public enum MegaBlendAnimMode
{
	Replace,
	Additive,
}

public enum MegaChannel
{
	Red,
	Green,
	Blue,
	Alpha,
}

public enum MegaDeformType
{
	Old,
	RayCast,
	NearPoint,
}

public enum MegaEffectAxis
{
	X,
	Y,
	XY,
}

public enum MegaFallOff
{
	Gauss,
	Linear,
	Point,
}

public enum MegaHandleType
{
	Position,
	Free,
}

public enum MegaHoseSmooth
{
	SMOOTHALL,
	SMOOTHNONE,
	SMOOTHSIDES,
	SMOOTHSEGS,
}

public enum MegaHoseType
{
	Round,
	Rectangle,
	DSection,
}

public enum MegaIntegrator
{
	Euler,
	Verlet,
	VerletTimeCorrected,
	MidPoint,
}

public enum MegaInterpMethod
{
	None,
	Linear,
	Bez,
}

public enum MegaJobType
{
	Modifier,
	FaceNormalCalc,
	VertexNormalCalc,
	FaceTangentCalc,
	VertexTangentCalc,
}

public enum MegaLinkSrc
{
	Position,
	LocalPosition,
	Rotation,
	LocalRotation,
	Scale,
	DotRotation,
	Angle,
	RotationXY,
	RotationXZ,
	RotationYZ,
}

public enum MegaMeltMat
{
	Ice,
	Glass,
	Jelly,
	Plastic,
	Custom,
}

/// <summary>
/// Values are single bits, so channels combine with bitwise OR; for example, Verts | UV is 3. All
/// is 32767, the low 15 bits, which covers every listed channel. Without a Flags attribute,
/// ToString prints a combination as a number.
/// </summary>
public enum MegaModChannel
{
	None = 0,
	Verts = 1,
	UV = 2,
	UV1 = 4,
	UV2 = 8,
	Normals = 16,
	Tris = 32,
	Col = 64,
	Selection = 128,
	All = 32767,
}

/// <summary>
/// go is a GameObject reference, so copies of this struct share the same scene object.
/// </summary>
public struct MegaModContext
{
	public MegaBox3 bbox;
	public Vector3 Offset;
	public MegaModifiers mod;
	public GameObject go;
}

public enum MegaMorphAnimType
{
	Bezier,
	Hermite,
}

public enum MegaNormType
{
	Normals,
	Vertices,
	Average,
}

public enum MegaNormalMethod
{
	Unity,
	Mega,
}

public enum MegaPaintMode
{
	Add,
	Subtract,
	Set,
	Multiply,
}

public enum MegaRepeatMode
{
	Loop,
	Clamp,
	PingPong,
}

public enum MegaRubberType
{
	Custom,
	SoftRubber,
	HardRubber,
	Jelly,
	SoftLatex,
}

public enum MegaShapeEase
{
	Linear,
	Sine,
}

public enum MegaVolumeType
{
	Box,
	Sphere,
}

/// <summary>
/// Same order as MegaChannel plus a trailing None, so the first four numbers match.
/// </summary>
public enum MegaWeightChannel
{
	Red,
	Green,
	Blue,
	Alpha,
	None,
}

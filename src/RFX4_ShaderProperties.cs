/*
 * RFX4_ShaderProperties and RFX4_TextureShaderProperties list shader property names that begin
 * with an underscore; RenderBillBoardType lists billboard orientation modes.
 */
using UnityEngine;

public enum RFX4_ShaderProperties
{
	_TintColor,
	_Cutoff,
	_Color,
	_EmissionColor,
	_MaskPow,
	_Cutout,
	_Speed,
	_BumpAmt
}
public enum RFX4_TextureShaderProperties
{
	_MainTex,
	_DistortTex,
	_Mask,
	_Cutout,
	_CutoutTex,
	_Bump,
	_BumpTex,
	_EmissionTex
}
public enum RenderBillBoardType
{
	Normal,
	Horizontal,
	Vertical
}

/*
 * Maps the LogicColor enum to neighboring colors, physics layer indices and display colors, and
 * maps layers or names back to colors. Next and previous form one cycle over all eight colors.
 * Particle layers use Particle-prefixed names, and shape layers use the bare names. Display colors
 * come from the SettingsManager singleton. Each switch throws ArgumentOutOfRangeException for a
 * value outside the eight colors. BlotColliderResult pairs a blot with the raycast hit that found
 * it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BlotColliderResult {
	public BlotLogic blotLogic;
	public RaycastHit2D raycastHit;
}
public static class LogicColorUtils {
	/// <summary>
	/// Steps Red, Green, Blue, Cyan, Magenta, Yellow, Black, White, then back to Red. PrewColor
	/// walks the same cycle backwards, so each one undoes the other.
	/// </summary>
	public static LogicColor NextColor(this LogicColor color) {
		switch(color) {
        case LogicColor.Red: return LogicColor.Green;
        case LogicColor.Yellow: return LogicColor.Black;
        case LogicColor.Green: return LogicColor.Blue;
        case LogicColor.Cyan: return LogicColor.Magenta;
        case LogicColor.Blue: return LogicColor.Cyan;
        case LogicColor.Magenta: return LogicColor.Yellow;
        case LogicColor.White: return LogicColor.Red;
        case LogicColor.Black: return LogicColor.White;
		}
		throw new ArgumentOutOfRangeException("color");
	}

	public static LogicColor PrewColor(this LogicColor color) {
		switch(color) {
        case LogicColor.Red: return LogicColor.White;
        case LogicColor.Yellow: return LogicColor.Magenta;
        case LogicColor.Green: return LogicColor.Red;
        case LogicColor.Cyan: return LogicColor.Blue;
        case LogicColor.Blue: return LogicColor.Green;
        case LogicColor.Magenta: return LogicColor.Cyan;
        case LogicColor.White: return LogicColor.Black;
        case LogicColor.Black: return LogicColor.Yellow;
		}
		throw new ArgumentOutOfRangeException("color");
	}

	/// <summary>
	/// The keys cover both layer naming schemes, so LayerToColor works for particle and shape
	/// layers alike. A name that is not listed throws KeyNotFoundException.
	/// </summary>
	private static readonly Dictionary<string, LogicColor> StringToColorDictionary = new Dictionary<string, LogicColor>() {
		{"ParticleRed", LogicColor.Red},
		{"ParticleMagenta", LogicColor.Magenta},
		{"ParticleGreen", LogicColor.Green},
		{"ParticleCyan", LogicColor.Cyan},
		{"ParticleBlue", LogicColor.Blue},
		{"ParticleYellow", LogicColor.Yellow},
		{"ParticleWhite", LogicColor.White},
		{"ParticleBlack", LogicColor.Black},

		{"Red", LogicColor.Red},
		{"Magenta", LogicColor.Magenta},
		{"Green", LogicColor.Green},
		{"Cyan", LogicColor.Cyan},
		{"Blue", LogicColor.Blue},
		{"Yellow", LogicColor.Yellow},
		{"White", LogicColor.White},
		{"Black", LogicColor.Black},

	};
	/// <summary>
	/// LayerMask.NameToLayer returns -1 when the project has no layer of that name, so a missing
	/// layer yields -1 rather than an exception.
	/// </summary>
	public static int ColorToParticleLayer(this LogicColor color) {
		switch(color) {
		case LogicColor.Red:
			return LayerMask.NameToLayer("ParticleRed");
		case LogicColor.Yellow:
			return LayerMask.NameToLayer("ParticleYellow");
		case LogicColor.Green:
			return LayerMask.NameToLayer("ParticleGreen");
		case LogicColor.Cyan:
			return LayerMask.NameToLayer("ParticleCyan");
		case LogicColor.Blue:
			return LayerMask.NameToLayer("ParticleBlue");
		case LogicColor.Magenta:
			return LayerMask.NameToLayer("ParticleMagenta");
		case LogicColor.White:
			return LayerMask.NameToLayer("ParticleWhite");
		case LogicColor.Black:
			return LayerMask.NameToLayer("ParticleBlack");
		}
		throw new ArgumentOutOfRangeException("color");
	}

	public static int ColorToShapeLayer(this LogicColor color) {
		switch(color) {
		case LogicColor.Red:
			return LayerMask.NameToLayer("Red");
		case LogicColor.Magenta:
			return LayerMask.NameToLayer("Magenta");
		case LogicColor.Green:
			return LayerMask.NameToLayer("Green");
		case LogicColor.Cyan:
			return LayerMask.NameToLayer("Cyan");
		case LogicColor.Blue:
			return LayerMask.NameToLayer("Blue");
		case LogicColor.Yellow:
			return LayerMask.NameToLayer("Yellow");
		case LogicColor.White:
			return LayerMask.NameToLayer("White");
		case LogicColor.Black:
			return LayerMask.NameToLayer("Black");
		}
		throw new ArgumentOutOfRangeException("color");
	}

	/// <summary>
	/// For example, layers named ParticleRed and Red both yield Red. A layer whose name is not a
	/// dictionary key throws KeyNotFoundException.
	/// </summary>
	public static LogicColor LayerToColor(int c) {
		string s = LayerMask.LayerToName(c);
		return StringToColorDictionary[s];
	}

	/// <summary>
	/// Accepts both plain and Particle-prefixed names, and the lookup is case-sensitive.
	/// </summary>
	public static LogicColor ColorByName(string name) { return StringToColorDictionary[name];}

    /// <summary>
    /// Reads SettingsManager.Instance on every call, so edits to its particle colors apply to the
    /// next lookup.
    /// </summary>
    public static Color ColorToParticleColor(this LogicColor color) {
		switch(color) {
        case LogicColor.Red: return SettingsManager.Instance.ParticleRed;
        case LogicColor.Magenta: return SettingsManager.Instance.ParticleMagenta;
        case LogicColor.Green: return SettingsManager.Instance.ParticleGreen;
        case LogicColor.Cyan: return SettingsManager.Instance.ParticleCyan;
        case LogicColor.Blue: return SettingsManager.Instance.ParticleBlue;
        case LogicColor.Yellow: return SettingsManager.Instance.ParticleYellow;
        case LogicColor.White: return SettingsManager.Instance.ParticleWhite;
        case LogicColor.Black: return SettingsManager.Instance.ParticleBlack;
		}
		throw new ArgumentOutOfRangeException("color");
	}

    /// <summary>
    /// Same pattern as ColorToParticleColor, but reads the shape palette, which the hole, recolorer
    /// and gravity point sprites use.
    /// </summary>
    public static Color ColorToShapeColor(this LogicColor color) {
		switch(color) {
        case LogicColor.Red: return SettingsManager.Instance.ShapeRed;
        case LogicColor.Magenta: return SettingsManager.Instance.ShapeMagenta;
        case LogicColor.Green: return SettingsManager.Instance.ShapeGreen;
        case LogicColor.Cyan: return SettingsManager.Instance.ShapeCyan;
        case LogicColor.Blue: return SettingsManager.Instance.ShapeBlue;
        case LogicColor.Yellow: return SettingsManager.Instance.ShapeYellow;
        case LogicColor.White: return SettingsManager.Instance.ShapeWhite;
        case LogicColor.Black: return SettingsManager.Instance.ShapeBlack;
		}
		throw new ArgumentOutOfRangeException("color");
	}
}

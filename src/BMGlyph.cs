/*
 * Describes one glyph's rectangle in a font texture, with its draw offsets, advance and channel,
 * and a kerning list that SetKerning updates or appends to and GetKerning searches; Trim clips the
 * rectangle.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class BMGlyph {
	public int	index  = 0;
	public int	x	   = 0;
	public int	y	   = 0;
	public int	width  = 0;
	public int	height = 0;
	public int	offsetX	 = 0;
	public int	offsetY	 = 0;
	public int	advance	 = 0;
	public int	channel	 = 0;

	/// <summary>
	/// Even slots hold a previous character and the next odd slot holds its amount; the list stays
	/// null until SetKerning runs.
	/// </summary>
	public List<int> kerning = null;

	public int GetKerning (int previousChar){
		if (kerning != null && previousChar != 0){
			for (int i = 0, imax = kerning.Count; i < imax; i += 2){
				if (kerning[i] == previousChar){
					return kerning[i + 1];
				}
			}
		}
		return 0;
	}

	public void SetKerning (int previousChar, int amount){
		if (kerning == null) kerning = new List<int>();

		for (int i = 0; i < kerning.Count; i += 2){
			if (kerning[i] == previousChar){
				kerning[i + 1] = amount;
				return;
			}
		}

		kerning.Add(previousChar);
		kerning.Add(amount);
	}

	public void Trim (int xMin, int yMin, int xMax, int yMax){
		// Far edges are taken before any shift, so right and bottom clipping use the untrimmed
		// extent; for example, x=2 with xMin=5 moves x to 5, takes 3 off width and adds 3 to
		// offsetX.
		int x0 = x + width;
		int y0 = y + height;

		if (x < xMin){
			int ens = xMin - x;
			x += ens;
			width -= ens;
			offsetX += ens;
		}

		if (y < yMin){
			int ens = yMin - y;
			y	   += ens;
			height -= ens;
			offsetY += ens;
		}

		if (x0 > xMax) width  -= (x0 - xMax);
		if (y0 > yMax) height -= (y0 - yMax);
	}
}

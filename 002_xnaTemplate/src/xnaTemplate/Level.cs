/*
 * Holds one level's layout as public fields and lists with no logic of its own: the ninja's
 * position and facing, a difficulty, a version string, and lists for blocks, ropes, weights, stars
 * and targets with their angles, types and motion settings.
 */
using System;
using System.Collections.Generic;

namespace xnaTemplate
{
	public class Level
	{
		public List<int> BlockAngles = new List<int>();
		public List<bool> BlockDynamics = new List<bool>();
		public int Difficulty;
		public bool NinjaFlip;
		public float NinjaX;
		public float NinjaY;
		public List<string> BlockTypes = new List<string>();
		/// <summary>
		/// Blocks, ropes and weights are XNA rectangles and targets XNA points, so their
		/// coordinates are integers, while NinjaX and NinjaY are floats.
		/// </summary>
		public List<Microsoft.Xna.Framework.Rectangle> Blocks = new List<Microsoft.Xna.Framework.Rectangle>();
		public List<int> RopeAngles = new List<int>();
		public List<Microsoft.Xna.Framework.Rectangle> Ropes = new List<Microsoft.Xna.Framework.Rectangle>();
		public List<string> Stars = new List<string>();
		public List<float> TargetAngles = new List<float>();
		public List<bool> TargetDynamics = new List<bool>();
		public List<int> TargetRadius = new List<int>();
		public List<float> TargetRanges = new List<float>();
		public List<float> TargetSpeeds = new List<float>();
		public List<string> TargetTypes = new List<string>();
		public List<Microsoft.Xna.Framework.Point> Targets = new List<Microsoft.Xna.Framework.Point>();
		public string Version = "";
		public List<int> WeightAngles = new List<int>();
		public List<Microsoft.Xna.Framework.Rectangle> Weights = new List<Microsoft.Xna.Framework.Rectangle>();
	}
}

/*
 * Plain data classes describing a level layout: targets, walls, weights, ropes and the ninja, each
 * with position, size and angle. A level also stores star counts and an optimal value. LevelSet
 * groups designs into one list. Every member is a public field and every class has a public
 * parameterless constructor, which is what XmlSerializer needs. The field initializers (target
 * radius 30, ScaleY 1) apply to any value that a file leaves out.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework;

namespace xnaTemplate
{
    public class LevelSet
    {
        public List<LevelDesign> Collection = new List<LevelDesign>();
    }

    public class LevelDesign
    {
        public List<TargetDesign> Targets = new List<TargetDesign>();

        public List<WallDesign> Walls = new List<WallDesign>();

        public List<WeightDesign> Weights = new List<WeightDesign>();

        public List<RopeDesign> Ropes = new List<RopeDesign>();

        public string Version = "";

        /// <summary>
        /// Has no initializer, so it stays null until it is assigned or read from a file.
        /// </summary>
        public NinjaDesign Ninja;
        public int BombStars;
        public int SplitStars;
        public int NormalStars;
        public int Optimal;
    }

    public class TargetDesign
    {
        public double X;
        public double Y;
        public double Radius = 30;    
        public bool Dynamic = false;
        public float Angle = 0.0f;
        public float Speed = 0.0f;
        public float Range = 0.0f;

        public TypeOfTarget Type;
        
    }

    public class WallDesign
    {
        public TypeOfWall WallType;
        public double X;
        public double Y;
        public double ScaleY = 1.0f;
        public bool Dynamic = false;
        public double Angle;
        public double Width;
        public double Height;
    }

    public class WeightDesign
    {
        public double X;
        public double Y;
        public double ScaleY = 1.0f;
        public double Angle;
        public double Width;
        public double Height;
    }

    public class RopeDesign
    {
        public double X;
        public double Y;
        public double ScaleY = 1.0f;
        public double Angle;
        public double Width;
        public double Height;

    }

    public class NinjaDesign
    {       
        public double X;
        public double Y;
        public double Width;
        public double Height;
    }


}

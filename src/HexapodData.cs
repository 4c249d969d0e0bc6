/*
 * Holds one hexapod's geometry (strut size and travel, base and platform pivot layout, tool
 * offset) together with its current pose, and reports edits through events. Instances come from
 * either of two constructors. The parameterless one is editable. The name-taking one loads one of
 * four fixed presets and locks them. While locked, each geometry property setter drops the new
 * value; Copy returns an unlocked clone for editing. Geometry and tool-offset edits raise
 * HexConfigChanged, while pose edits raise HexOrientationChanged, so a listener can tell a shape
 * change from a move.
 */
using System;
using System.Linq;
using System.Windows.Media.Media3D;
using HelixToolkit.Wpf;
using System.Xml.Serialization;
using System.ComponentModel;


namespace HexGenSizer
{
    public class HexapodData
    {

        private String _HexapodName;

        /// <summary>
        /// The geometry fields below are written directly by the constructors, which skips both the
        /// lock and the change events; after construction the guarded property setters are the only
        /// members that change them.
        /// </summary>
        private double _StrutDiameter;
        private double _StrutTravel;

        private double _BaseToPlatformPivotOffset;

        private double _BasePivotRadius;
        private double _BasePivotAngleSeparation;
        private double _BasePivotHeight;

        private double _PlatformPivotRadius;
        private double _PlatformPivotAngleSeparation;
        private double _PlatformPivotToMountingSurface;

        /// <summary>
        /// Set to the zero vector by every constructor and not guarded by the read-only flag.
        /// </summary>
        private Vector3D _CarriageToToolOffset;

        /// <summary>
        /// Holds three rotation angles in degrees, not a position; no constructor assigns it or
        /// _ToolFramePosition, so both start at (0,0,0).
        /// </summary>
        private Point3D _AngleVector;
        private Point3D _ToolFramePosition;


        /// <summary>
        /// Only the geometry property setters consult this flag; the name, sphere diameter, tool
        /// offset and pose setters ignore it, and changing the flag raises no event.
        /// </summary>
        public void SetReadOnly(bool value)
        {
            _ReadOnly = value;
        }

        public bool GetReadOnly()
        {
            return _ReadOnly;
        }
        /// <summary>
        /// Used to flag whether the current HexapodData object should be considered as "User Defined" or if the info contained within the object is based on a pretedermined set of parameters
        /// </summary>
        private bool _ReadOnly = true;

        /// <summary>
        /// Every constructor assigns 15 again, so this initializer never decides the final value.
        /// </summary>
        private double _SphereDiameter = 15;





        public event EventHandler InternalParameterChange;

        /// <summary>
        /// The delegate is copied to a local before the null test so that a handler removed on
        /// another thread between the test and the call cannot leave a null to invoke; the other
        /// three raisers follow the same pattern.
        /// </summary>
        protected virtual void OnInternalParameterChange(EventArgs e)
        {
            EventHandler handler = InternalParameterChange;
            if (handler != null)
            {
                handler(this, e);
            }
        }


        /// <summary>
        /// Raised by the geometry setters and CarriageToToolOffset, and only when the stored value
        /// actually changes.
        /// </summary>
        public event EventHandler HexConfigChanged;

        protected virtual void OnHexConfigChanged(EventArgs e)
        {
            EventHandler handler = HexConfigChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }



        /// <summary>
        /// Raised by AngleVector when the angles change and by ToolFramePosition on every
        /// assignment, even one that repeats the current value.
        /// </summary>
        public event EventHandler HexOrientationChanged;

        protected virtual void OnHexOrientationChanged(EventArgs e)
        {
            EventHandler handler = HexOrientationChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }


        public event EventHandler HexOffsetChanged;

        protected virtual void OnHexOffsetChanged(EventArgs e)
        {
            EventHandler handler = HexOffsetChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Starts with the same numbers as the first named preset in the other constructor but
        /// leaves the object editable.
        /// </summary>
        public HexapodData()
        {
            this._BasePivotHeight = 26;
            this._BaseToPlatformPivotOffset = 280;

            this._BasePivotRadius = 210;
            this._BasePivotAngleSeparation = 21;

            this._PlatformPivotAngleSeparation = 21;
            this._PlatformPivotRadius = 140;

            this._StrutTravel = 50;
            this._StrutDiameter = 50;
            this._SphereDiameter = 15;

            this._HexapodName = "HEX500-350HL";

            this._PlatformPivotToMountingSurface = 30;

            _CarriageToToolOffset = new Vector3D(0, 0, 0);

            // Overrides the true given by the field initializer; without this line the geometry
            // setters would reject every edit.
            this._ReadOnly = false;
        }


        /// <summary>
        /// Matches the name with exact, case-sensitive string equality. Any unmatched name,
        /// including null, falls through to the last preset. Every branch sets all geometry fields
        /// and locks the object, so callers must go through Copy before editing.
        /// </summary>
        public HexapodData(String HexName)
        {
            if (HexName == "HEX500-350HL")
            {
                this._BasePivotHeight = 26;
                this._BaseToPlatformPivotOffset = 280;

                this._BasePivotRadius = 210;
                this._BasePivotAngleSeparation = 21;

                this._PlatformPivotAngleSeparation = 21;
                this._PlatformPivotRadius = 140;

                this._StrutTravel = 50;
                this._StrutDiameter = 50;
                this._SphereDiameter = 15;

                this._HexapodName = "HEX500-350HL";

                this._PlatformPivotToMountingSurface = 30;

                _CarriageToToolOffset = new Vector3D(0, 0, 0);

                this._ReadOnly = true;

            }
            else if (HexName == "HEX300-230HL")
            {

                this._HexapodName = "HEX300-230HL";

                this._StrutDiameter = 50;
                this._StrutTravel = 26;
                this._SphereDiameter = 15;

                this._BaseToPlatformPivotOffset = 196;

                this._BasePivotRadius = 130;
                this._BasePivotAngleSeparation = 25;
                this._BasePivotHeight = 18;

                this._PlatformPivotRadius = 106;
                this._PlatformPivotAngleSeparation = 20;
                this._PlatformPivotToMountingSurface = 13;

                _CarriageToToolOffset = new Vector3D(0, 0, 0);

                this._ReadOnly = true;

            }
            else if (HexName == "HEX150-140HL")
            {

                this._HexapodName = "HEX150-140HL";

                this._StrutDiameter = 32;
                this._StrutTravel = 16.5;
                this._SphereDiameter = 15;

                this._BaseToPlatformPivotOffset = 118.398;

                this._BasePivotRadius = 69;
                this._BasePivotAngleSeparation = 26.816;
                this._BasePivotHeight = 11.3;

                this._PlatformPivotRadius = 58;
                this._PlatformPivotAngleSeparation = 32.027;
                this._PlatformPivotToMountingSurface = 11.3;

                _CarriageToToolOffset = new Vector3D(0, 0, 0);

                this._ReadOnly = true;
            }
            else
            {
                // Fallback preset: it is also used for unmatched names, so GetHexapodName can
                // return a different name from the one passed in.
                this._HexapodName = "HEX150-125HL";

                this._StrutDiameter = 40;
                this._StrutTravel = 16.5;
                this._SphereDiameter = 15;

                this._BaseToPlatformPivotOffset = 93.014627;

                this._BasePivotRadius = 69;
                this._BasePivotAngleSeparation = 42;
                this._BasePivotHeight = 16.685373;

                this._PlatformPivotRadius = 58;
                this._PlatformPivotAngleSeparation = 32;
                this._PlatformPivotToMountingSurface = 15.3;

                _CarriageToToolOffset = new Vector3D(0, 0, 0);

                this._ReadOnly = true;
            }
        }




        public String GetHexapodName()
        {
            return this._HexapodName;
        }

        /// <summary>
        /// Bypasses the read-only flag and raises no event, so listeners are not told of a rename.
        /// </summary>
        public void SetHexapodName(String name)
        {
            this._HexapodName = name;
        }



        /// <summary>
        /// Sets the strut cylinder diameter
        /// </summary>
        [Category("Hexapod Config|Configuration")]
        [AttributeProvider("DynamicPropProvider")]
        public double StrutDiameter
        {
            set
            {
                // Both the lock test and the inequality test must pass. On a locked preset any
                // assignment keeps the old value and raises nothing, and an equal value is dropped
                // too, so listeners never rebuild for a non-change.
                if (!this._ReadOnly && this._StrutDiameter != value)
                {
                    this._StrutDiameter = value;
                    OnHexConfigChanged(new EventArgs());
                }
            }
            get { return this._StrutDiameter; }
        }

        /// <summary>
        /// MemberwiseClone copies every field. The clone starts with the same geometry and pose,
        /// with the Point3D and Vector3D struct fields copied by value. It also gets the same event
        /// delegates, so handlers attached to the original at copy time also hear the clone's
        /// changes. Only the lock is cleared.
        /// </summary>
        public HexapodData Copy()
        {
            HexapodData temp = (HexapodData)this.MemberwiseClone();

            temp.SetReadOnly(false);
            return temp;
        }

        public double GetSphereDiameter()
        {
            return _SphereDiameter;
        }

        /// <summary>
        /// Writes straight to the field, ignoring the lock and raising no event.
        /// </summary>
        public void SetSphereDiameter(double value)
        {
            this._SphereDiameter = value;
        }

        /// <summary>
        /// The ampount the strut can telescope, from the zero displacement length
        /// </summary>
        [Category("Hexapod Config|Configuration")]
        public double StrutTravel
        {
            set { if (!this._ReadOnly && this._StrutTravel != value) { this._StrutTravel = value; OnHexConfigChanged(new EventArgs()); } }
            get { return this._StrutTravel; }
        }

        [Category("Hexapod Config|Configuration")]
        public double BaseToPlatformPivotOffset
        {
            set { if (!this._ReadOnly && this._BaseToPlatformPivotOffset != value) { this._BaseToPlatformPivotOffset = value; OnHexConfigChanged(new EventArgs()); } }
            get { return this._BaseToPlatformPivotOffset; }
        }


        /// <summary>
        /// Radius of base pivots about the origin of the lengh 1 (back right) strut
        /// </summary>
        [Category("Hexapod Config|Base Plate Configuration")]
        public double BasePivotRadius
        {
            set { if (!this._ReadOnly && this._BasePivotRadius != value) { this._BasePivotRadius = value; OnHexConfigChanged(new EventArgs()); } }
            get { return this._BasePivotRadius; }
        }

        /// <summary>
        /// The angular separation between the pivots that form a single moving strut
        /// </summary>
        [Category("Hexapod Config|Base Plate Configuration")]
        public double BasePivotAngleSeparation
        {
            // Compares against the property getter rather than the field; both read the same
            // stored value, so behaviour matches the other setters.
            set { if (!this._ReadOnly && this.BasePivotAngleSeparation != value) { this._BasePivotAngleSeparation = value; OnHexConfigChanged(new EventArgs()); } }
            get { return this._BasePivotAngleSeparation; }
        }




        /// <summary>
        /// The amount the base strut pivots are offset in the vertical direction
        /// </summary>
        [Category("Hexapod Config|Base Plate Configuration")]
        public double BasePivotHeight
        {
            set { if (!this._ReadOnly && this._BasePivotHeight != value) { this._BasePivotHeight = value; OnHexConfigChanged(new EventArgs()); } }
            get { return this._BasePivotHeight; }
        }


        /// <summary>
        /// The radius in the horizontal plane from the toll origin to the platform strut joints 
        /// </summary>
        [Category("Hexapod Config|Platform Configuration")]
        public double PlatformPivotRadius
        {
            set { if (!this._ReadOnly && this._PlatformPivotRadius != value) { this._PlatformPivotRadius = value; OnHexConfigChanged(new EventArgs()); } }
            get { return this._PlatformPivotRadius; }
        }


        /// <summary>
        /// The angular separation between the pivots that form a single moving strut
        /// </summary>
        [Category("Hexapod Config|Platform Configuration")]
        [DisplayName("Platform strut separation angle")]
        public double PlatformPivotAngleSeparation
        {
            set { if (!this._ReadOnly && this._PlatformPivotAngleSeparation != value) { this._PlatformPivotAngleSeparation = value; OnHexConfigChanged(new EventArgs()); } }
            get { return this._PlatformPivotAngleSeparation; }
        }


        /// <summary>
        /// The vertical distance between the platform struct pivot points and the mounting surface of the parallel hexapod
        /// </summary>
        [Category("Hexapod Config|Platform Configuration")]
        public double PlatformPivotToMountingSurface
        {
            set { if (!this._ReadOnly && this._PlatformPivotToMountingSurface != value) { this._PlatformPivotToMountingSurface = value; OnHexConfigChanged(new EventArgs()); } }
            get { return this._PlatformPivotToMountingSurface; }
        }

        /// <summary>
        /// Sets the offset from the centre of the mounting surface to the tool held by the equipment as part of a stage-tool arrangement
        /// </summary>
        [Category("Hexapod Config|Tool Point")]
        public Vector3D CarriageToToolOffset
        {
            // Not gated by the lock, so the tool offset can change even on a preset; Vector3D
            // inequality compares the three components.
            set { if (_CarriageToToolOffset != value) { _CarriageToToolOffset = value; OnHexConfigChanged(new EventArgs()); } }
            get { return _CarriageToToolOffset; }
        }



        /// <summary>
        /// The rotations about the three orthogonal axes. In Degrees
        /// </summary>
        [Category("Pose|Angle")]
        [DisplayName("A,B,C")]
        public Point3D AngleVector
        {
            // Ignores the lock; fires only when at least one of the three angles differs from the
            // stored one.
            set { if (_AngleVector != value) { _AngleVector = value; OnHexOrientationChanged(new EventArgs()); } }
            get { return _AngleVector; }
        }

        /// <summary>
        /// The offset of the centre of the mounting surface from the beginning of the whole object system
        /// </summary>
        [Category("Pose|Tool Position")]
        [DisplayName("X,Y,Z")]
        public Point3D ToolFramePosition
        {
            // This setter has no equality test, so every assignment raises HexOrientationChanged,
            // including one that repeats the current position.
            set { _ToolFramePosition = value; OnHexOrientationChanged(new EventArgs()); }
            get { return _ToolFramePosition; }
        }
    }
}

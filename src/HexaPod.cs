  /*
   * Renders a six-strut hexapod as a WPF 3D visual and works out where its top platform can go.
   * UpdateGeometry builds the fixed base pivots, the nominal platform pivots, the plates and the
   * tool manipulator from the selected HexapodData. VectorAngleChanged then moves the platform to
   * the requested AngleVector and ToolPosition through one shared transform group. When a strut
   * would leave its travel range, FindMax bisects between the last accepted pose and the request
   * to stop at the reach limit, and FindMinMax runs the same search along each axis to report the
   * reachable range in CurrentValues. Events from HexapodData either rebuild the geometry or
   * animate the pose properties, whose callbacks solve the pose again at each step.
   */
  using System;
  using System.Windows;
  using HelixToolkit.Wpf;
  using System.Windows.Media;
  using System.Windows.Media.Animation;
  using System.Windows.Media.Media3D;
  using System.Collections.Generic;
  using System.Globalization;
  namespace HexGenSizer
  {
    internal class HexaPod : ModelVisual3D
    {
        #region Dependency Properties.
        /// <summary>
        /// Z height of the platform pivot plane in the nominal pose. UpdateGeometry overwrites it
        /// with BasePivotHeight plus BaseToPlatformPivotOffset from SelectedHex, so a value set
        /// from outside lasts only until the next rebuild. Its callback rebuilds the geometry but
        /// does not reapply the current pose.
        /// </summary>
        public static readonly DependencyProperty NominalCarriagePivotZHeightProperty =
          DependencyPropertyEx.Register<double, HexaPod>(
           "NominalCarriagePivotZHeight", 179.6, (s, e) =>
           {
               s.UpdateGeometry();
           });

        public double NominalCarriagePivotZHeight
        {
            get => (double)GetValue(NominalCarriagePivotZHeightProperty);
            set
            {
                SetValue(NominalCarriagePivotZHeightProperty, value);
            }
        }

        /// <summary>
        /// Requested rotation in degrees: X is roll, Y is pitch and Z is yaw, matching the axes set
        /// in the constructor. It is held as a Point3D so that Point3DAnimation can animate it.
        /// Each change solves the pose again, and a request out of reach is clipped rather than
        /// rejected.
        /// </summary>
        public static readonly DependencyProperty AngleVectorProperty =
                DependencyPropertyEx.Register<Point3D, HexaPod>(
                "AngleVector", new Point3D(0, 0, 0), (s, e) =>
                {
                    s.VectorAngleChanged();
                });

        public Point3D AngleVector
        {
            get => (Point3D)GetValue(AngleVectorProperty);
            set
            {
                SetValue(AngleVectorProperty, value);
            }
        }
        
        /// <summary>
        /// Requested translation of the tool point from its nominal position, applied after the
        /// rotations. Changes, including animated steps, solve the pose again in the same way as
        /// AngleVector.
        /// </summary>
        public static readonly DependencyProperty ToolPositionProperty =
                DependencyPropertyEx.Register<Point3D, HexaPod>(
                "ToolPosition", new Point3D(0, 0, 0), (s, e) =>
                {
                    s.VectorAngleChanged();
                });

        public Point3D ToolPosition
        {
            get => (Point3D)GetValue(ToolPositionProperty);
            set
            {
                SetValue(ToolPositionProperty, value);
                
            }
        }

        /// <summary>
        /// Multi-line report written by VectorAngleChanged: the tool position in the work frame,
        /// the accepted offsets and angles, and the reachable min/max along each axis.
        /// </summary>
        public static readonly DependencyProperty CurrentValuesProperty =
                DependencyPropertyEx.Register<string, HexaPod>(
                "CurrentValues", "");

        public string CurrentValues
        {
            get => (string)GetValue(CurrentValuesProperty);
            set
            {
                SetValue(CurrentValuesProperty, value);
            }
        }

        public static readonly DependencyProperty SelectedHexProperty =
            DependencyPropertyEx.Register<HexapodData, HexaPod>(
           "SelectedHex", new HexapodData(), (s, e) =>
           {
               // The replaced data object, the shared default among them, is released here.
               ((HexapodData)e.OldValue).HexConfigChanged -= s.UpdateHex;
               ((HexapodData)e.OldValue).HexOrientationChanged -= s.UpdateOrientation;
               ((HexapodData)e.OldValue).HexOffsetChanged -= s.UpdateOffset;
               // HexChanged hooks the same three events on the new object, balancing the removals
               // above, then rebuilds the geometry and solves the pose again.
               s.HexChanged();
           });

        public HexapodData SelectedHex
        {
            get => (HexapodData)GetValue(SelectedHexProperty);
            set
            {
                SetValue(SelectedHexProperty, value);
            }
        }

        public static readonly DependencyProperty HexapodListProperty =
            DependencyPropertyEx.Register<List<string>, HexaPod>(
           "HexapodList", new List<string>() { " " }, (s, e) =>
           {
               s.HexListChanged();
           });

        public List<String> HexapodList
        {
            get => (List<String>) GetValue(HexapodListProperty);
            set
            {
                SetValue(HexapodListProperty, value);
            }
        }
        #endregion
        #region Constructor and Event Changed.


        //run a lot early because of constructor ordering
        double MinStrutLength;
        /// <summary>
        /// Six strut visuals, paired by index with _BasePoints and _PlatformPoints. They are
        /// created in the constructor before UpdateGeometry, which writes to them.
        /// </summary>
        StrutGroup[] _Struts = new StrutGroup[6];
        PipeVisual3D _TopPlate = new PipeVisual3D();
        PipeVisual3D _BasePlate = new PipeVisual3D();
        /// <summary>
        /// Platform pivots in the nominal pose, never moved themselves. Every pose check transforms
        /// these through _myTransform3DGroup.
        /// </summary>
        Point3D[] _PlatformPoints = new Point3D[6];
        /// <summary>
        /// Fixed base pivots. Strut i always runs from _BasePoints[i] to the transformed
        /// _PlatformPoints[i].
        /// </summary>
        Point3D[] _BasePoints = new Point3D[6];
        /// <summary>
        /// Platform pivots under the last pose tried by TryMoveVector3D, copied to the struts when
        /// that pose is accepted.
        /// </summary>
        Point3D[] _TempPoints = new Point3D[6];
        /// <summary>
        /// Scratch points for CheckLength, kept apart from _TempPoints so that bisection trials do
        /// not overwrite them.
        /// </summary>
        Point3D[] _LengthPoints = new Point3D[6];
        double[] _StrutLength = new double[6];
        /// <summary>
        /// Last accepted pose, with the angles in degrees beside it. It is the known-reachable
        /// start for every bisection, and FindMax moves it by ref when a request is clipped.
        /// </summary>
        Vector3D _CurrentAngleVector = new Vector3D(0, 0, 0);
        Vector3D _CurrentToolPosition = new Vector3D(0, 0, 0);
        Point3DAnimation myPointAnimation = new Point3DAnimation();
        Point3DAnimation myPositionAnimation = new Point3DAnimation();
        Point3DAnimation myBaseAnimation = new Point3DAnimation();
        RotateTransform3D _YawTransform3D = new RotateTransform3D();
        RotateTransform3D _PitchTransform3D = new RotateTransform3D();
        RotateTransform3D _RollTransform3D = new RotateTransform3D();
        AxisAngleRotation3D _RollRotation3D = new AxisAngleRotation3D();
        AxisAngleRotation3D _PitchRotation3D = new AxisAngleRotation3D();
        AxisAngleRotation3D _YawRotation3D = new AxisAngleRotation3D();
        /// <summary>
        /// One transform shared by the top plate, the manipulator and every length check. Setting
        /// its angles or offset anywhere changes what both visuals show, so the searches restore
        /// the accepted pose when they are done.
        /// </summary>
        Transform3DGroup _myTransform3DGroup = new Transform3DGroup();
        Transform3DGroup _myTransformRotatedTool3DGroup = new Transform3DGroup();
        Transform3DGroup _TestTransform3DGroup = new Transform3DGroup();
        CombinedManipulator _TopManip = new CombinedManipulator();

        TranslateTransform3D _TransLatePlatformCoord = new TranslateTransform3D();

        /// <summary>
        /// Wires the rotation axes, builds the struts and plates, then solves the default pose. The
        /// struts must exist before UpdateGeometry writes to them, and the transform group must be
        /// filled before VectorAngleChanged transforms any point.
        /// </summary>
        public HexaPod()
        {
            myPointAnimation.From = new Point3D(0, 0, 0);
            myPointAnimation.To = new Point3D(0, 0, 0);
            // Hooks the events of the default data object. HexChanged hooks the new object when
            // SelectedHex is replaced, and the default is released then.
            SelectedHex.HexConfigChanged += UpdateHex;
            SelectedHex.HexOrientationChanged += UpdateOrientation;
            SelectedHex.HexOffsetChanged += UpdateOffset;

            // Yaw turns about Z, pitch about Y and roll about X; AxisAngleRotation3D angles are in
            // degrees.
            _YawRotation3D.Axis = new Vector3D(0, 0, 1);
            _PitchRotation3D.Axis = new Vector3D(0, 1, 0);
            _RollRotation3D.Axis = new Vector3D(1, 0, 0);
            _YawTransform3D.Rotation = _YawRotation3D;
            _RollTransform3D.Rotation = _RollRotation3D;
            _PitchTransform3D.Rotation = _PitchRotation3D;

            for (int i = 0; i < 6; i++)
            {
                _Struts[i] = new StrutGroup();
            }

            // Sets up the struts and places the rotation centres at the nominal tool point. It
            // also sets NominalCarriagePivotZHeight, whose callback may run UpdateGeometry once
            // more.
            UpdateGeometry();

            for (int i = 0; i < 6; i++)
            {
                this.Children.Add(_Struts[i]);
            }
            // Order matters for Transform3DGroup, which applies its children first to last:
            // yaw, pitch and roll first, all about the nominal tool point set in UpdateGeometry,
            // then the translation, so the tool point moves by exactly the tool offset.
            _myTransform3DGroup.Children.Add(_YawTransform3D);
            _myTransform3DGroup.Children.Add(_PitchTransform3D);
            _myTransform3DGroup.Children.Add(_RollTransform3D);
            _myTransform3DGroup.Children.Add(_TransLatePlatformCoord);

            
            Children.Add(_TopPlate);
            Children.Add(_BasePlate);
            CurrentValues =
                "X: " + _CurrentToolPosition.X.ToString("f3", CultureInfo.InvariantCulture) + "\n" +
                "Y: " + _CurrentToolPosition.Y.ToString("f3", CultureInfo.InvariantCulture) + "\n" +
                "Z: " + _CurrentToolPosition.Z.ToString("f3", CultureInfo.InvariantCulture) + "\n" +
                "Roll: " + _CurrentAngleVector.X.ToString("f3", CultureInfo.InvariantCulture) + "\n" +
                "Pitch: " + _CurrentAngleVector.Y.ToString("f3", CultureInfo.InvariantCulture) + "\n" +
                "Yaw: " + _CurrentAngleVector.Z.ToString("f3", CultureInfo.InvariantCulture) + "\n" +
                "P1X: " + _PlatformPoints[0].X.ToString("f3", CultureInfo.InvariantCulture) + "\n" +
                "P1Y: " + _PlatformPoints[0].Y.ToString("f3", CultureInfo.InvariantCulture); 
          Children.Add(_TopManip);
          // Solves the default pose and replaces CurrentValues with the full report.
          VectorAngleChanged();
        }
        #endregion
        #region Functions

        private void HexChanged()
        {
            // The handlers on the previous data object were removed by the property's callback.
            SelectedHex.HexConfigChanged += UpdateHex;
            SelectedHex.HexOrientationChanged += UpdateOrientation;
            SelectedHex.HexOffsetChanged += UpdateOffset;
            // The rebuild comes first so that MinStrutLength and the nominal points match the new
            // data before the pose is checked against them.
            UpdateGeometry();
            VectorAngleChanged();
        }
        private void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            
        }

        private void HexListChanged()
        {
        }
        
        /// <summary>
        /// Anything that change the geometry 
        /// </summary>
        public void UpdateGeometry()
        {
            // Read first, because the rotation centres, the platform pivot heights, the top plate
            // and the manipulator below all use this height. Setting the property runs its
            // callback, which calls this method again; that nested pass computes the same height.
            NominalCarriagePivotZHeight = GetPlatformPivotNominalHeight();
            // All three rotations turn about one point, the nominal tool point:
            // CarriageToToolOffset above the mounting surface, which sits
            // PlatformPivotToMountingSurface above the pivot plane. For example, an offset of
            // (0,0,50), a pivot height of 180 and a mounting offset of 20 give a centre at
            // (0,0,250).
            _YawTransform3D.CenterX = SelectedHex.CarriageToToolOffset.X;
            _YawTransform3D.CenterY = SelectedHex.CarriageToToolOffset.Y;
            _YawTransform3D.CenterZ = SelectedHex.CarriageToToolOffset.Z + NominalCarriagePivotZHeight +
                SelectedHex.PlatformPivotToMountingSurface;

            _RollTransform3D.CenterX = SelectedHex.CarriageToToolOffset.X;
            _RollTransform3D.CenterY = SelectedHex.CarriageToToolOffset.Y;
            _RollTransform3D.CenterZ = SelectedHex.CarriageToToolOffset.Z + NominalCarriagePivotZHeight +
                SelectedHex.PlatformPivotToMountingSurface;

            _PitchTransform3D.CenterX = SelectedHex.CarriageToToolOffset.X;
            _PitchTransform3D.CenterY = SelectedHex.CarriageToToolOffset.Y;
            _PitchTransform3D.CenterZ = SelectedHex.CarriageToToolOffset.Z + NominalCarriagePivotZHeight +
                SelectedHex.PlatformPivotToMountingSurface;
               
            // Base pivots come in three pairs centred on 90, 210 and 330 degrees, the two pivots
            // in a pair BasePivotAngleSeparation apart, all at BasePivotRadius and
            // BasePivotHeight. With a separation of 20, the angles are 80, 100, 200, 220, 320 and
            // 340.
            _BasePoints[0] = new Point3D(
                SelectedHex.BasePivotRadius*Math.Cos((90-SelectedHex.BasePivotAngleSeparation/2)*
                Math.PI/180),
                SelectedHex.BasePivotRadius*Math.Sin((90-SelectedHex.BasePivotAngleSeparation/2)*
                Math.PI/180),SelectedHex.BasePivotHeight);

            _BasePoints[1] = new Point3D(
                SelectedHex.BasePivotRadius*Math.Cos((90+SelectedHex.BasePivotAngleSeparation/2)*
                Math.PI/180),
                SelectedHex.BasePivotRadius*Math.Sin((90+SelectedHex.BasePivotAngleSeparation/2)*
                Math.PI/180),SelectedHex.BasePivotHeight);

            _BasePoints[2] = new Point3D(
                SelectedHex.BasePivotRadius*Math.Cos((210-SelectedHex.BasePivotAngleSeparation/2)*
                Math.PI/180),
                SelectedHex.BasePivotRadius*Math.Sin((210-SelectedHex.BasePivotAngleSeparation/2)*
                Math.PI/180),SelectedHex.BasePivotHeight);

            _BasePoints[3] = new Point3D(
                SelectedHex.BasePivotRadius*Math.Cos((210+SelectedHex.BasePivotAngleSeparation/2)*
                Math.PI/180),
                SelectedHex.BasePivotRadius*Math.Sin((210+SelectedHex.BasePivotAngleSeparation/2)*
                Math.PI/180),SelectedHex.BasePivotHeight);

            _BasePoints[4] = new Point3D(
                SelectedHex.BasePivotRadius*Math.Cos((330-SelectedHex.BasePivotAngleSeparation/2)*
                Math.PI/180),
                SelectedHex.BasePivotRadius*Math.Sin((330-SelectedHex.BasePivotAngleSeparation/2)*
                Math.PI/180),SelectedHex.BasePivotHeight);

            _BasePoints[5] = new Point3D(
                SelectedHex.BasePivotRadius*Math.Cos((330+SelectedHex.BasePivotAngleSeparation/2)*
                Math.PI/180),
                SelectedHex.BasePivotRadius*Math.Sin((330+SelectedHex.BasePivotAngleSeparation/2)*
                Math.PI/180),SelectedHex.BasePivotHeight);

            //platform points are done in the nominal carriage position at 0,0 then are offset 
            // by apply
            _PlatformPoints[0] = new Point3D(
                SelectedHex.PlatformPivotRadius*Math.Cos((30 + SelectedHex.PlatformPivotAngleSeparation/2)*
                Math.PI/180),
                SelectedHex.PlatformPivotRadius*Math.Sin((30 + SelectedHex.PlatformPivotAngleSeparation/2)*
                Math.PI/180),
                NominalCarriagePivotZHeight);

            // Platform pairs are centred on 30, 150 and 270 degrees, turned 60 degrees from the
            // base pairs, and indexed so that each strut crosses to the neighbouring pair. With a
            // separation of 20, base 0 at 80 meets platform 0 at 40, base 1 at 100 meets platform
            // 1 at 140, and base 5 at 340 meets platform 5 at 20.
            _PlatformPoints[1] = new Point3D(
                SelectedHex.PlatformPivotRadius*Math.Cos((150 - SelectedHex.PlatformPivotAngleSeparation/2)*
                Math.PI/180),
                SelectedHex.PlatformPivotRadius 
                * Math.Sin((150 - SelectedHex.PlatformPivotAngleSeparation / 2)*
                Math.PI/180),
                NominalCarriagePivotZHeight);

            _PlatformPoints[2] = new Point3D(
                SelectedHex.PlatformPivotRadius*Math.Cos((150 + SelectedHex.PlatformPivotAngleSeparation/2)*Math.PI/180),
                SelectedHex.PlatformPivotRadius*Math.Sin((150 + SelectedHex.PlatformPivotAngleSeparation/2)*Math.PI/180),
                NominalCarriagePivotZHeight);

            _PlatformPoints[3] = new Point3D(
                SelectedHex.PlatformPivotRadius*Math.Cos((270 - SelectedHex.PlatformPivotAngleSeparation/2)*Math.PI/180),
                SelectedHex.PlatformPivotRadius*Math.Sin((270 - SelectedHex.PlatformPivotAngleSeparation/2)*Math.PI/180),
                NominalCarriagePivotZHeight);

            _PlatformPoints[4] = new Point3D(
                SelectedHex.PlatformPivotRadius*Math.Cos((270 + SelectedHex.PlatformPivotAngleSeparation/2)*Math.PI/180),
                SelectedHex.PlatformPivotRadius*Math.Sin((270 + SelectedHex.PlatformPivotAngleSeparation/2)*Math.PI/180),
                NominalCarriagePivotZHeight);

            _PlatformPoints[5] = new Point3D(
                SelectedHex.PlatformPivotRadius*Math.Cos((30 - SelectedHex.PlatformPivotAngleSeparation/2)*Math.PI/180),
                SelectedHex.PlatformPivotRadius*Math.Sin((30 - SelectedHex.PlatformPivotAngleSeparation/2)*Math.PI/180),
                NominalCarriagePivotZHeight);
                    
            // By the pattern's symmetry every strut has the same nominal length, so strut 0 sets
            // it, and the nominal pose sits at mid-travel. A nominal length of 200 with a
            // StrutTravel of 50 gives a MinStrutLength of 175 and an allowed range of 175 to 225.
            Vector3D Length = Point3D.Subtract(_BasePoints[0],_PlatformPoints[0]);
            MinStrutLength = Length.Length - SelectedHex.StrutTravel / 2;
            // setup each strut
            for (int i = 0; i < 6; i++)
            {
                // Resets the scratch points; VectorAngleChanged refills them from the current
                // pose.
                _TempPoints[i] = new Point3D();
                _Struts[i].MinLength = MinStrutLength;
                _Struts[i].SphereDiameter = SelectedHex.GetSphereDiameter();
                _Struts[i].StrutDiameter = SelectedHex.StrutDiameter;
                _Struts[i].StrutTravel = SelectedHex.StrutTravel;
            }

            // now actually update the locations that are used
            for (int i = 0; i < 6; i++)
            {
                // Struts start at the nominal pose. Callers follow with VectorAngleChanged to move
                // them to the requested one.
                _Struts[i].BasePoint = _BasePoints[i];
                _Struts[i].PlatformPoint = _PlatformPoints[i];
            }

            // The plate's pipe wall spans one sphere diameter either side of the pivot circle. A
            // radius of 100 and a sphere diameter of 10 give an outer diameter of 220 and an inner
            // one of 180.
            _TopPlate.Diameter = SelectedHex.PlatformPivotRadius * 2 +
                SelectedHex.GetSphereDiameter() * 2;
            _TopPlate.InnerDiameter = _TopPlate.Diameter -
                SelectedHex.GetSphereDiameter()*4;
            _TopPlate.ThetaDiv = 100;
            // The plate is drawn from the pivot plane up to the mounting surface in the nominal
            // pose. The pose reaches it through its Transform in VectorAngleChanged.
            _TopPlate.Point1 = new Point3D(0, 0, NominalCarriagePivotZHeight);
            _TopPlate.Point2 = new Point3D(0, 0, SelectedHex.PlatformPivotToMountingSurface +
                NominalCarriagePivotZHeight);
            _TopPlate.Material = MaterialHelper.CreateMaterial(Brushes.DimGray, 100, 10, true);
            
            //now the base plate
            _BasePlate.Diameter = (SelectedHex.BasePivotRadius * 2) +
                (SelectedHex.GetSphereDiameter() * 2);
            _BasePlate.InnerDiameter = _BasePlate.Diameter - SelectedHex.GetSphereDiameter() * 4;
            _BasePlate.ThetaDiv = 100;
            // The base plate runs from the ground plane up to the base pivot height and is never
            // transformed.
            _BasePlate.Point1 = new Point3D(0, 0, 0);
            _BasePlate.Point2 = new Point3D(0, 0, 0 + SelectedHex.BasePivotHeight);
            _BasePlate.Material = MaterialHelper.CreateMaterial(Brushes.DimGray, 100, 10, true);

            // The manipulator shows translation handles only. It is placed at the rotation centre,
            // so it marks the nominal tool point, and it moves with the platform once
            // VectorAngleChanged gives it the shared transform.
            _TopManip.CanRotateX = false;
            _TopManip.CanRotateY = false;
            _TopManip.CanRotateZ = false;
            _TopManip.Diameter = 50;
            _TopManip.InnerDiameter = 45;
            _TopManip.Position = new Point3D(SelectedHex.CarriageToToolOffset.X,
                SelectedHex.CarriageToToolOffset.Y,
                SelectedHex.CarriageToToolOffset.Z+ NominalCarriagePivotZHeight +
                SelectedHex.PlatformPivotToMountingSurface);
            _TopManip.Pivot = _TopManip.Position;
            _TopManip.Length = 5;
            _TopManip.CanTranslateX = true;
            _TopManip.CanTranslateY = true;
            _TopManip.CanTranslateZ = true;
            _TopManip.TransDiameter = 5;
            _TopManip.TransLength = 40;
            
        }

        // for bot holders
        public void UpdateHex(object sender, EventArgs e)
        {           
            // A configuration change moves the pivots and the strut range, so the accepted pose is
            // checked against the new limits and may be clipped.
            UpdateGeometry();
            VectorAngleChanged();
        }

        
        /// <summary>
        /// applies the angle vector, converts it using the YPS Convention
        /// then applies new translation to the group, then after that is done will
        /// be able to move the top plate and the struts as well and redraw them.
        /// </summary>
        private void VectorAngleChanged()
        {
            string s;
            Vector3D MaxLinear = new Vector3D();
            Vector3D MinLinear = new Vector3D();
            Vector3D MaxRotary = new Vector3D();
            Vector3D MinRotary = new Vector3D();
            // TryMoveVector3D leaves the shared transform at the pose to show. That is the request
            // if all six struts fit; otherwise it is the clipped pose it found, which it also
            // stores in the current fields.
            if (TryMoveVector3D((Vector3D)AngleVector, (Vector3D)ToolPosition))
            {
                _CurrentToolPosition = (Vector3D)ToolPosition;
                _CurrentAngleVector = (Vector3D)AngleVector;
                for (var j = 0; j < 6; j++)
                {
                    // _TempPoints were computed under the requested pose, which fits, so they can
                    // be used as they are.
                    _Struts[j].PlatformPoint = (_TempPoints[j]);
                }
            }
            else
            {
                    for (var k = 0; k < 6; k++)
                    {
                        // All six points are computed again, since TryMoveVector3D measured some
                        // of them under the request before clipping and the rest after it.
                        _TempPoints[k] = _myTransform3DGroup.Transform(_PlatformPoints[k]);
                        _Struts[k].PlatformPoint = (_TempPoints[k]);
                    }
            }
            
            // Both visuals hold the same group object, so they follow every later change to its
            // angles and offset.
            _TopPlate.Transform = _myTransform3DGroup;
            _TopManip.Transform = _myTransform3DGroup;
            
            // Rotations about the nominal tool point leave that point fixed, so this is the
            // nominal point plus the translation. A tool offset of (10,0,0) moves it 10 along X
            // whatever the angles are.
            Point3D ToolPoint = _myTransform3DGroup.Transform(_TopManip.Position);

            // Searches the reach along each axis from the accepted pose, and leaves the transform
            // back at that pose.
            FindMinMax(ref MinLinear, ref MaxLinear, ref MinRotary, ref MaxRotary);
             
            s = "Tool Position In Work Frame: \n";
            s += "X: " + ToolPoint.X.ToString("f3", CultureInfo.InvariantCulture) + "\n" +
                 "Y: " + ToolPoint.Y.ToString("f3", CultureInfo.InvariantCulture) + "\n" +
                 "Z: " + ToolPoint.Z.ToString("f3", CultureInfo.InvariantCulture) + "\n";

            s += "\nTool Offset From Nominal:\n";
            // A, B and C are the roll, pitch and yaw of the accepted pose. They differ from
            // AngleVector when the request was clipped.
            s +=
                "X: " + _CurrentToolPosition.X.ToString("f3", CultureInfo.InvariantCulture) + "\n" +
                "Y: " + _CurrentToolPosition.Y.ToString("f3", CultureInfo.InvariantCulture) + "\n" +
                "Z: " + _CurrentToolPosition.Z.ToString("f3", CultureInfo.InvariantCulture) + "\n" +
                "A: " + _CurrentAngleVector.X.ToString("f3", CultureInfo.InvariantCulture) + "\n" +
                "B: " + _CurrentAngleVector.Y.ToString("f3", CultureInfo.InvariantCulture) + "\n" +
                "C: " + _CurrentAngleVector.Z.ToString("f3", CultureInfo.InvariantCulture) + "\n";

            // The reachable bounds are absolute offsets and angles, found one axis at a time with
            // the other five held at the accepted pose.
            s += "\nMin/Max Tool Frame Offset: \n";
            s += "Max Linear : (" + MaxLinear.X.ToString("f3", CultureInfo.InvariantCulture) + ","+
                                 MaxLinear.Y.ToString("f3", CultureInfo.InvariantCulture) + ","+
                                 MaxLinear.Z.ToString("f3", CultureInfo.InvariantCulture) + ")\n";
            s += "Min Linear : (" + MinLinear.X.ToString("f3", CultureInfo.InvariantCulture) + "," +
                                 MinLinear.Y.ToString("f3", CultureInfo.InvariantCulture) + "," +
                                 MinLinear.Z.ToString("f3", CultureInfo.InvariantCulture) + ")\n";
            s += "Max Rotary : (" + MaxRotary.X.ToString("f3", CultureInfo.InvariantCulture) + "," +
                                 MaxRotary.Y.ToString("f3", CultureInfo.InvariantCulture) + "," +
                                 MaxRotary.Z.ToString("f3", CultureInfo.InvariantCulture) + ")\n";
            s += "Min Rotary : (" + MinRotary.X.ToString("f3", CultureInfo.InvariantCulture) + "," +
                                 MinRotary.Y.ToString("f3", CultureInfo.InvariantCulture) + "," +
                                 MinRotary.Z.ToString("f3", CultureInfo.InvariantCulture) + ")\n";
            CurrentValues = s;
            
        }
        
        /// <summary>
        /// Applies the requested pose to the shared transform and measures each strut. If any strut
        /// is outside its range, it clips toward the request from the last accepted pose and
        /// returns false. It writes _TempPoints and _StrutLength for every strut, and on clipping
        /// it updates _CurrentAngleVector, _CurrentToolPosition and the transform.
        /// </summary>
        private bool TryMoveVector3D(Vector3D Angles, Vector3D Positions)
        {
        //IE if it is inside limits then its true, if not its false.
            bool Inside = true;
            _YawRotation3D.Angle = Angles.Z;
            _PitchRotation3D.Angle = Angles.Y;
            _RollRotation3D.Angle = Angles.X;
            _TransLatePlatformCoord.OffsetX = Positions.X;
            _TransLatePlatformCoord.OffsetY = Positions.Y;
            _TransLatePlatformCoord.OffsetZ = Positions.Z;
            Vector3D Length = new Vector3D(0, 0, 0);
            Vector3D TempAngle = new Vector3D(0, 0, 0);
            Vector3D TempPosition = new Vector3D(0, 0, 0);
            for (int i = 0; i < 6; i++)
            {
                // now we need to check if they are in the capability range.
                
                _TempPoints[i] = _myTransform3DGroup.Transform(_PlatformPoints[i]);
                // A strut's length is the distance from its base pivot to its moved platform
                // pivot. It must stay between MinStrutLength and MinStrutLength plus StrutTravel.
                Length = Point3D.Subtract(_TempPoints[i],_BasePoints[i]);
                _StrutLength[i] = (Length.Length);
                if (Length.Length < MinStrutLength ||
                    Length.Length > MinStrutLength + SelectedHex.StrutTravel)
                {
                    // These are copies because FindMax narrows the target it is given by ref. The
                    // search runs from the accepted pose, which must itself be reachable, toward
                    // the request.
                    TempAngle = Angles;
                    TempPosition = Positions;
                    FindMax(ref TempPosition, ref TempAngle, ref _CurrentToolPosition,
                        ref _CurrentAngleVector);

                    // CheckLength left the transform at its last trial pose, so the clipped pose
                    // is applied explicitly. Later passes of this loop then measure under that
                    // pose.
                    _YawRotation3D.Angle = _CurrentAngleVector.Z;
                    _PitchRotation3D.Angle = _CurrentAngleVector.Y;
                    _RollRotation3D.Angle = _CurrentAngleVector.X;
                    _TransLatePlatformCoord.OffsetX = _CurrentToolPosition.X;
                    _TransLatePlatformCoord.OffsetY = _CurrentToolPosition.Y;
                    _TransLatePlatformCoord.OffsetZ = _CurrentToolPosition.Z;
                    Inside = false;
                }
            }
            return Inside;
        }
        #region Use bounding checker

        /// <summary>
        /// For each of the six axes, searches from the accepted pose toward a far target on that
        /// axis only and records how far FindMax gets. Rotary targets are 180 degrees away and
        /// linear ones twice StrutTravel away. A search that meets no limit reports the target
        /// itself, so a roll of 5 with no limit gives a MaxRotary.X of 185.
        /// </summary>
        private void FindMinMax(ref Vector3D MinLinear, ref Vector3D MaxLinear, ref Vector3D MinRotary, ref Vector3D MaxRotary)
        {
            Vector3D Current = _CurrentToolPosition;
            Vector3D CurrentLinear = Current;
            Vector3D CurrentAngle = _CurrentAngleVector;

            Vector3D Linear = new Vector3D(0, 0, 0);
            Vector3D Angle = _CurrentAngleVector;
            Angle.X = Angle.X + 180;
            // The linear target and start are equal, so only roll is searched. CurrentAngle comes
            // back holding the furthest reachable roll.
            FindMax(ref CurrentLinear, ref Angle, ref Current, ref CurrentAngle);
            MaxRotary.X = CurrentAngle.X;

            // The start is reset to the accepted angles before each search, since FindMax moved
            // it.
            CurrentAngle = _CurrentAngleVector;
            Angle = CurrentAngle;
            Angle.X = Angle.X - 180;
            FindMax(ref CurrentLinear, ref Angle, ref Current, ref CurrentAngle);
            MinRotary.X = CurrentAngle.X;

            CurrentAngle = _CurrentAngleVector;
            Angle = CurrentAngle;
            Angle.Y = Angle.Y + 180;
            FindMax(ref CurrentLinear, ref Angle, ref Current, ref CurrentAngle);
            MaxRotary.Y = CurrentAngle.Y;

            CurrentAngle = _CurrentAngleVector;
            Angle = CurrentAngle;
            Angle.Y = Angle.Y - 180;
            FindMax(ref CurrentLinear, ref Angle, ref Current, ref CurrentAngle);
            MinRotary.Y = CurrentAngle.Y;

            CurrentAngle = _CurrentAngleVector;
            Angle = CurrentAngle;
            Angle.Z = Angle.Z + 180;
            FindMax(ref CurrentLinear, ref Angle, ref Current, ref CurrentAngle);
            MaxRotary.Z = CurrentAngle.Z;

            CurrentAngle = _CurrentAngleVector;
            Angle = CurrentAngle;
            Angle.Z = Angle.Z - 180;
            FindMax(ref CurrentLinear, ref Angle, ref Current, ref CurrentAngle);
            MinRotary.Z = CurrentAngle.Z;

            CurrentAngle = _CurrentAngleVector;
            Current = _CurrentToolPosition;
            Angle = CurrentAngle;
            CurrentLinear = Current;
            Linear = CurrentLinear;
            // With a StrutTravel of 50 and a current X of 10, the search target is an X of 110.
            Linear.X = Linear.X + 2 * SelectedHex.StrutTravel;
            // The angles are held at their accepted values. Current comes back holding the
            // furthest reachable X.
            FindMax(ref Linear, ref Angle, ref Current, ref CurrentAngle);
            MaxLinear.X = Current.X;

            Current = _CurrentToolPosition;
            CurrentLinear = Current;
            Linear = CurrentLinear;
            Linear.X = Linear.X - 2 * SelectedHex.StrutTravel;
            FindMax(ref Linear, ref Angle, ref Current, ref CurrentAngle);
            MinLinear.X = Current.X;

            Current = _CurrentToolPosition;
            CurrentLinear = Current;
            Linear = CurrentLinear;
            Linear.Y = Linear.Y + 2 * SelectedHex.StrutTravel;
            FindMax(ref Linear, ref Angle, ref Current, ref CurrentAngle);
            MaxLinear.Y = Current.Y;

            Current = _CurrentToolPosition;
            CurrentLinear = Current;
            Linear = CurrentLinear;
            Linear.Y = Linear.Y - 2 * SelectedHex.StrutTravel;
            FindMax(ref Linear, ref Angle, ref Current, ref CurrentAngle);
            MinLinear.Y = Current.Y;

            Current = _CurrentToolPosition;
            CurrentLinear = Current;
            Linear = CurrentLinear;
            Linear.Z = Linear.Z + 2 * SelectedHex.StrutTravel;
            FindMax(ref Linear, ref Angle, ref Current, ref CurrentAngle);
            MaxLinear.Z = Current.Z;

            Current = _CurrentToolPosition;
            CurrentLinear = Current;
            Linear = CurrentLinear;
            Linear.Z = Linear.Z - 2 * SelectedHex.StrutTravel;
            FindMax(ref Linear, ref Angle, ref Current, ref CurrentAngle);
            MinLinear.Z = Current.Z;

            //put them all back
            _RollRotation3D.Angle = _CurrentAngleVector.X;
            _PitchRotation3D.Angle = _CurrentAngleVector.Y;
            _YawRotation3D.Angle = _CurrentAngleVector.Z;
            _TransLatePlatformCoord.OffsetX = _CurrentToolPosition.X;
            _TransLatePlatformCoord.OffsetY = _CurrentToolPosition.Y;
            _TransLatePlatformCoord.OffsetZ = _CurrentToolPosition.Z;
        }


        /// <summary>
        /// Recursive bisection on the straight line between a reachable start (CurrentLinear,
        /// CurrentAngle) and a target, moving the linear and angular parts together. Each pass
        /// tests the midpoint with CheckLength: if it fits, the start moves up to it, otherwise the
        /// target moves down to it. It stops once both gaps are at most 0.001, leaving the start at
        /// the furthest reachable point found; a 180 degree span takes 18 halvings. The start
        /// itself is never tested, so it must already be reachable.
        /// </summary>
        private bool FindMax(ref Vector3D TargetLinear, ref Vector3D TargetAngle, ref Vector3D CurrentLinear, ref Vector3D CurrentAngle)
        {
            Vector3D LinearDif = TargetLinear - CurrentLinear;
            Vector3D AngleDif = TargetAngle - CurrentAngle;
            bool Check = true;
            
            Vector3D MidLinear = new Vector3D(0, 0, 0);
            Vector3D MidAngle = new Vector3D(0, 0, 0);
            
            // Gaps are measured as vector lengths, so a part stops moving only when its whole 3D
            // gap is within tolerance.
            if (LinearDif.Length > 0.001)
            {
                Check = false;
                MidLinear = CurrentLinear + (TargetLinear - CurrentLinear) / 2;
            }
            else
            {
                MidLinear = CurrentLinear;
            }
            if (AngleDif.Length > 0.001)
            {
                Check = false;
                MidAngle = CurrentAngle + (TargetAngle - CurrentAngle) / 2;
            }
            else
            {
                MidAngle = CurrentAngle;
            }
            // Each pass recurses on the halved interval. The inner call loops until it converges
            // and returns true, so this loop runs its body once.
            while (Check == false)
            {
                if (CheckLength(MidAngle, MidLinear))
                {
                    CurrentAngle = MidAngle;
                    CurrentLinear = MidLinear;
                }
                else
                {
                    TargetLinear = MidLinear;
                    TargetAngle = MidAngle;
                }
              
                Check = FindMax(ref TargetLinear, ref TargetAngle, ref CurrentLinear, ref CurrentAngle);
            }
            // Always true once reached. Callers use the updated ref values, not this result.
            return Check;
        }

         
        /// <summary>
        /// Sets the shared transform to the trial pose and reports whether all six struts are
        /// within travel, stopping at the first one that is not. The transform is left at the trial
        /// pose.
        /// </summary>
        private bool CheckLength(Vector3D TargetAngle, Vector3D TargetLinear)
        {
            _YawRotation3D.Angle = TargetAngle.Z;
            _PitchRotation3D.Angle = TargetAngle.Y;
            _RollRotation3D.Angle = TargetAngle.X;
            _TransLatePlatformCoord.OffsetX = TargetLinear.X;
            _TransLatePlatformCoord.OffsetY = TargetLinear.Y;
            _TransLatePlatformCoord.OffsetZ = TargetLinear.Z;
            Vector3D Length = new Vector3D(0, 0, 0);
            for (int i = 0; i < 6; i++)
            {
                // now we need to check if they are in the capability range.

                _LengthPoints[i] = _myTransform3DGroup.Transform(_PlatformPoints[i]);
                Length = Point3D.Subtract(_LengthPoints[i], _BasePoints[i]);
                _StrutLength[i] = (Length.Length);
                if (Length.Length < MinStrutLength ||
                    Length.Length > MinStrutLength + SelectedHex.StrutTravel)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
        /// <summary>
        /// Animates AngleVector and ToolPosition over one second from the accepted pose to the
        /// values in SelectedHex. Each animated step changes both properties, whose callbacks solve
        /// the pose again, so the platform is checked and clipped at every step.
        /// </summary>
        public void UpdateOffset(object sender, EventArgs e)
        {
            myPointAnimation.AutoReverse = false;
            // Starting from the accepted pose rather than the property values means that a clipped
            // request does not make the animation jump.
            myPointAnimation.From = (Point3D)_CurrentAngleVector;
            myPointAnimation.To = SelectedHex.AngleVector;
            myPointAnimation.Duration = new Duration(TimeSpan.FromSeconds(1));
            myPositionAnimation.AutoReverse = false;
            myPositionAnimation.From = (Point3D)_CurrentToolPosition;
            myPositionAnimation.To = SelectedHex.ToolFramePosition;
            myPositionAnimation.Duration = new Duration(TimeSpan.FromSeconds(1));
            BeginAnimation(AngleVectorProperty, myPointAnimation);
            BeginAnimation(ToolPositionProperty, myPositionAnimation);
        }
        /// <summary>
        /// Runs the same animation as UpdateOffset, so either event moves both the angles and the
        /// position to SelectedHex's current values.
        /// </summary>
        public void UpdateOrientation(object sender, EventArgs e)
        {
            myPointAnimation.AutoReverse = false;
            myPointAnimation.From = (Point3D)_CurrentAngleVector;
            myPointAnimation.To = SelectedHex.AngleVector;
            myPointAnimation.Duration = new Duration(TimeSpan.FromSeconds(1));
            myPositionAnimation.AutoReverse = false;
            myPositionAnimation.From = (Point3D)_CurrentToolPosition;
            myPositionAnimation.To = SelectedHex.ToolFramePosition;
            myPositionAnimation.Duration = new Duration(TimeSpan.FromSeconds(1));
            BeginAnimation(AngleVectorProperty, myPointAnimation);
            BeginAnimation(ToolPositionProperty, myPositionAnimation);
        }
        /// <summary>
        /// Nominal pivot plane height: for example, a base pivot height of 30 and an offset of 150
        /// put the platform pivots at a z of 180.
        /// </summary>
        private double GetPlatformPivotNominalHeight()
        {
            return SelectedHex.BasePivotHeight + SelectedHex.BaseToPlatformPivotOffset;
        }
 #endregion
    }
}

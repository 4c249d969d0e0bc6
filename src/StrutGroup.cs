/*
 * Draws one telescoping strut in a WPF 3D scene as four HelixToolkit meshes. The meshes are a
 * sphere at each end point, a cone leading into each sphere, a fixed pipe from the base and a
 * wider moving pipe from the platform. Every dependency property except StrutTravel rebuilds all
 * four meshes through AppearanceChanged when it changes. AppearanceChanged also turns both pipes
 * red when the base-to-platform distance leaves the allowed range, and restores the configured
 * materials once it is back inside.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using HelixToolkit.Wpf;

namespace HexGenSizer
{
    class StrutGroup : UIElement3D
    {
        // the strut curved surface diameter
        public static readonly DependencyProperty StrutDiameterProperty
            = DependencyPropertyEx.Register<double, StrutGroup>(
            "StrutDiameter", 50, (s, e) => s.AppearanceChanged());

        public double StrutDiameter
        {
            get { return (double)GetValue(StrutDiameterProperty); }
            set { SetValue(StrutDiameterProperty, value); }
        }
        // the spherical Joint diameter
        public static readonly DependencyProperty SphereDiameterProperty
            = DependencyPropertyEx.Register<double, StrutGroup>(
            "SphereDiameter", 50, (s, e) => s.AppearanceChanged());

        public double SphereDiameter
        {
            get { return (double)GetValue(SphereDiameterProperty); }
            set { SetValue(SphereDiameterProperty, value); }
        }

        // The minimum length of the strut parts, before it is offset by telescoping motion
        public static readonly DependencyProperty MinLengthProperty
            = DependencyPropertyEx.Register<double, StrutGroup>(
            "MinLength", 20, (s, e) => s.AppearanceChanged());

        public double MinLength
        {
            get { return (double)GetValue(MinLengthProperty); }
            set { SetValue(MinLengthProperty, value); }
        }

        // the base point position
        public static readonly DependencyProperty BasePointProperty
            = DependencyPropertyEx.Register<Point3D, StrutGroup>(
            "BasePoint", new Point3D(0, 0, 0), (s, e) => s.AppearanceChanged());

        public Point3D BasePoint
        {
            get { return (Point3D)GetValue(BasePointProperty); }
            set { SetValue(BasePointProperty, value); }
        }
        // the platform point position
        public static readonly DependencyProperty PlatformPointProperty
            = DependencyPropertyEx.Register<Point3D, StrutGroup>(
            "PlatformPoint", new Point3D(200, 0, 0), (s, e) => s.AppearanceChanged());

        public Point3D PlatformPoint
        {
            get { return (Point3D)GetValue(PlatformPointProperty); }
            set { SetValue(PlatformPointProperty, value); }
        }
        // the Sphere Material
        public static readonly DependencyProperty SphereMaterialProperty
            = DependencyPropertyEx.Register<Material, StrutGroup>(
            "SphereMaterial", MaterialHelper.CreateMaterial(Brushes.Silver, 100, 10), (s, e) => s.AppearanceChanged());

        public Material SphereMaterial
        {
            get { return (Material)GetValue(SphereMaterialProperty); }
            set { SetValue(SphereMaterialProperty, value); }
        }

        // the Moving Strut Material
        public static readonly DependencyProperty MovingStrutMaterialProperty
            = DependencyPropertyEx.Register<Material, StrutGroup>(
            "MovingStrutMaterial", MaterialHelper.CreateMaterial(Brushes.Gray, 100, 10), (s, e) => s.AppearanceChanged());

        public Material MovingStrutMaterial
        {
            get { return (Material)GetValue(MovingStrutMaterialProperty); }
            set { SetValue(MovingStrutMaterialProperty, value); }
        }

        // the Fixed Strut Material
        public static readonly DependencyProperty FixedStrutMaterialProperty
            = DependencyPropertyEx.Register<Material, StrutGroup>(
            "FixedStrutMaterial", MaterialHelper.CreateMaterial(Brushes.DarkGray, 100, 10), (s, e) => s.AppearanceChanged());

        public Material FixedStrutMaterial
        {
            get { return (Material)GetValue(FixedStrutMaterialProperty); }
            set { SetValue(FixedStrutMaterialProperty, value); }
        }


        // the slider strut telescope amout from minimum length
        public static readonly DependencyProperty StrutTravelProperty
            = DependencyPropertyEx.Register<double, StrutGroup>(
            "StrutTravel", 0, (s, e) => s.UpdateLength());

        public double StrutTravel
        {
            get { return (double)GetValue(StrutTravelProperty); }
            set { SetValue(StrutTravelProperty, value); }
        }


        /// <summary>
        /// Runs when StrutTravel changes. It moves the platform point along the current strut
        /// direction to exactly MinLength from the base, drawing the strut at its shortest; the
        /// travel value then acts only as the upper limit in the range test. Example: base (0,0,0),
        /// platform (200,0,0), MinLength 20 gives direction (1,0,0) and a new platform point of
        /// (20,0,0).
        /// </summary>
        void UpdateLength()
        {
            Vector3D V = PlatformPoint - BasePoint;//get normalized vector of strut length
            // The length test avoids normalizing a zero vector; coincident points leave V at zero,
            // so the platform point collapses onto the base.
            if (V.Length > 0)
                V.Normalize();
            V *= MinLength;//Scale that vector to the minimum length

            Point3D newPlatformPoint = new Point3D();// the point on the line at the end of the minimum length
            newPlatformPoint.X = BasePoint.X + V.X;
            newPlatformPoint.Y = BasePoint.Y + V.Y;
            newPlatformPoint.Z = BasePoint.Z + V.Z;

            // Setting PlatformPoint already triggers AppearanceChanged through its property
            // callback; the explicit call after it repeats the rebuild.
            PlatformPoint = newPlatformPoint;
            AppearanceChanged();
        }


        // the 3D model representing all traingles in the mesh
        readonly GeometryModel3D _Spheres = new GeometryModel3D();
        readonly GeometryModel3D _Cones = new GeometryModel3D();

        /// <summary>
        /// All four models keep their identity for the element's lifetime; only their Geometry and
        /// Material are replaced, so the group built in the constructor never needs rebuilding.
        /// </summary>
        readonly GeometryModel3D _MovingStrut = new GeometryModel3D();
        readonly GeometryModel3D _FixedStrut = new GeometryModel3D();

        /// <summary>
        /// Materials are taken from the registered defaults here; later changes to the material
        /// properties reach the meshes through AppearanceChanged.
        /// </summary>
        public StrutGroup()
        {
            _Spheres.Material = this.SphereMaterial;
            _Cones.Material = this.SphereMaterial;
            _MovingStrut.Material = this.MovingStrutMaterial;
            _FixedStrut.Material = this.FixedStrutMaterial;

            AppearanceChanged();

            var group = new Model3DGroup();

            group.Children.Add(_Spheres);
            group.Children.Add(_Cones);
            group.Children.Add(_MovingStrut);
            group.Children.Add(_FixedStrut);
            this.Visual3DModel = group;
        }

        /// <summary>
        /// Uses fresh builders on each call, so no geometry accumulates between calls; the sphere
        /// and cone materials are refreshed every time, while the pipe materials depend on the
        /// range test.
        /// </summary>
        private void AppearanceChanged()
        {
            MeshBuilder Sphere_MeshBuilder = new MeshBuilder(false, false); //Sphere
            MeshBuilder Cone_MeshBuilder = new MeshBuilder(false, false); //Cone
            MeshBuilder FStrut_MeshBuilder = new MeshBuilder(false, false); //Strut
            MeshBuilder MStrut_MeshBuilder = new MeshBuilder(false, false); //Strut
            _Spheres.Material = this.SphereMaterial;
            _Cones.Material = this.SphereMaterial;

            Vector3D LengthVect = PlatformPoint - BasePoint;
            // Out of range means the length is outside [MinLength, MinLength + StrutTravel], with
            // 0.002 of slack at each end so a strut sitting exactly on a limit is not flagged.
            // Example: MinLength 20, StrutTravel 50 gives a valid range of about 19.998 to 70.002.
            if (((LengthVect.Length - .002) > (StrutTravel + MinLength)) || (LengthVect.Length + 0.002) < (MinLength))
            {
                // Red materials are created only while the fixed pipe still shows its configured
                // material, so repeated out-of-range calls keep the existing red ones; Material
                // comparison here is by reference.
                if (this._FixedStrut.Material == this.FixedStrutMaterial)
                {
                    _FixedStrut.Material = MaterialHelper.CreateMaterial(Brushes.Red, 100, 20);
                    _MovingStrut.Material = MaterialHelper.CreateMaterial(Brushes.Red, 100, 10);
                }

            }
            else
            {
                // Restores both configured materials when either pipe differs, which also picks up
                // a newly assigned material property.
                if (this._FixedStrut.Material != this.FixedStrutMaterial || this._MovingStrut.Material != this.MovingStrutMaterial)
                {
                    _FixedStrut.Material = this.FixedStrutMaterial;
                    _MovingStrut.Material = this.MovingStrutMaterial;
                }
            }


            LengthVect.Normalize();


            // All four anchor points lie on the strut axis. Example: base (0,0,0), platform
            // (250,0,0), StrutDiameter 50, SphereDiameter 15, MinLength 200. The base offset is
            // (25,0,0) and the top offset (225,0,0). The fixed pipe ends at (185,0,0) and the
            // moving pipe starts at (95,0,0), so the pipes overlap between 95 and 185.
            Point3D StrutTopOffset = PlatformPoint - 0.5 * (LengthVect * StrutDiameter);
            Point3D BasePointOffset = BasePoint + 0.5 * (LengthVect * StrutDiameter);
            Point3D FixedStrutPoint = BasePoint + (-SphereDiameter + MinLength) * LengthVect;
            Point3D MovingStrutPoint = PlatformPoint - (SphereDiameter + .7 * MinLength) * LengthVect;

            Sphere_MeshBuilder.AddSphere(this.BasePoint, this.SphereDiameter / 2, 30, 30);
            Sphere_MeshBuilder.AddSphere(this.PlatformPoint, this.SphereDiameter / 2, 30, 30);

            // Each cone has its base disc at an offset point and its apex at the joint centre,
            // tapering the pipe into the sphere; the base cone uses 0.9 of the strut radius to
            // match the narrower fixed pipe.
            Cone_MeshBuilder.AddCone(BasePointOffset, this.BasePoint, 0.9 * this.StrutDiameter / 2, false, 30);
            Cone_MeshBuilder.AddCone(StrutTopOffset, this.PlatformPoint, 1 * this.StrutDiameter / 2, false, 30);

            // An inner diameter of 0 gives solid pipes; the fixed pipe is 0.9 times the strut
            // diameter and the moving pipe the full diameter, so the moving part encloses the
            // fixed one where they overlap.
            FStrut_MeshBuilder.AddPipe(BasePointOffset, FixedStrutPoint, 0, (.9 * this.StrutDiameter), 30);
            MStrut_MeshBuilder.AddPipe(MovingStrutPoint, StrutTopOffset, 0, (1 * this.StrutDiameter), 30);

            _Spheres.Geometry = Sphere_MeshBuilder.ToMesh(true);
            _Cones.Geometry = Cone_MeshBuilder.ToMesh(true);
            _FixedStrut.Geometry = FStrut_MeshBuilder.ToMesh(true);
            _MovingStrut.Geometry = MStrut_MeshBuilder.ToMesh(true);


        }

    }
}

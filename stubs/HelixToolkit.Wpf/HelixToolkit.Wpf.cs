// Stand-in for the HelixToolkit.Wpf 3D toolkit, which is not served here: a plain WPF
// Viewport3D host with its own simple meshes, materials and lights, and only the members that
// HexGenSizer calls. It has no mouse camera control and no working manipulator.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    public static class DependencyPropertyEx
    {
        /// <summary>
        /// Registers a dependency property on TOwner; changed is called with the owner on every
        /// change of the property's value.
        /// </summary>
        public static DependencyProperty Register<TProperty, TOwner>(string name, TProperty defaultValue,
            Action<TOwner, DependencyPropertyChangedEventArgs> changed = null)
            where TOwner : DependencyObject
        {
            PropertyChangedCallback callback = null;
            if (changed != null)
            {
                callback = (d, e) => changed((TOwner)d, e);
            }
            return DependencyProperty.Register(name, typeof(TProperty), typeof(TOwner),
                new PropertyMetadata(defaultValue, callback));
        }
    }

    /// <summary>
    /// Builds triangle meshes. Every shape is a profile of (distance along the axis, radius)
    /// points revolved about its axis; WPF computes the normals from the winding.
    /// </summary>
    public class MeshBuilder
    {
        private readonly MeshGeometry3D _Mesh = new MeshGeometry3D();

        /// <summary>
        /// Neither normals nor texture coordinates are generated, so both flags are ignored.
        /// </summary>
        public MeshBuilder(bool generateNormals, bool generateTextureCoordinates)
        {
        }

        public void AddSphere(Point3D center, double radius, int thetaDiv, int phiDiv)
        {
            Point[] profile = new Point[phiDiv + 1];
            for (int i = 0; i <= phiDiv; i++)
            {
                double phi = Math.PI * i / phiDiv;
                profile[i] = new Point(-radius * Math.Cos(phi), radius * Math.Sin(phi));
            }
            AddRevolved(center, new Vector3D(0, 0, 1), thetaDiv, profile);
        }

        public void AddCone(Point3D origin, Point3D apex, double baseRadius, bool baseCap, int thetaDiv)
        {
            Vector3D axis = apex - origin;
            if (baseCap)
            {
                AddRevolved(origin, axis, thetaDiv, new Point(0, 0), new Point(0, baseRadius));
            }
            AddRevolved(origin, axis, thetaDiv, new Point(0, baseRadius), new Point(axis.Length, 0));
        }

        /// <summary>
        /// A tube from point1 to point2, closed at both ends; with no inner diameter it is a
        /// solid cylinder.
        /// </summary>
        public void AddPipe(Point3D point1, Point3D point2, double innerDiameter, double diameter, int thetaDiv)
        {
            Vector3D axis = point2 - point1;
            double length = axis.Length;
            double inner = innerDiameter / 2;
            double outer = diameter / 2;
            AddRevolved(point1, axis, thetaDiv, new Point(0, inner), new Point(0, outer));
            AddRevolved(point1, axis, thetaDiv, new Point(0, outer), new Point(length, outer));
            AddRevolved(point1, axis, thetaDiv, new Point(length, outer), new Point(length, inner));
            if (inner > 0)
            {
                AddRevolved(point1, axis, thetaDiv, new Point(length, inner), new Point(0, inner));
            }
        }

        public MeshGeometry3D ToMesh(bool freeze)
        {
            if (freeze)
            {
                _Mesh.Freeze();
            }
            return _Mesh;
        }

        /// <summary>
        /// Revolves the profile about the axis through origin, thetaDiv points to a ring. The
        /// front faces turn to the left of the profile's direction in the (axis, radius) plane: a
        /// profile that runs along the axis faces away from it, one that runs out from the axis
        /// faces back along it.
        /// </summary>
        private void AddRevolved(Point3D origin, Vector3D axis, int thetaDiv, params Point[] profile)
        {
            axis.Normalize();
            Vector3D across = Vector3D.CrossProduct(axis,
                Math.Abs(axis.Z) < 0.9 ? new Vector3D(0, 0, 1) : new Vector3D(1, 0, 0));
            across.Normalize();
            Vector3D up = Vector3D.CrossProduct(axis, across);
            int first = _Mesh.Positions.Count;
            foreach (Point point in profile)
            {
                for (int i = 0; i < thetaDiv; i++)
                {
                    double theta = 2 * Math.PI * i / thetaDiv;
                    _Mesh.Positions.Add(origin + point.X * axis +
                        point.Y * (Math.Cos(theta) * across + Math.Sin(theta) * up));
                }
            }
            for (int j = 0; j + 1 < profile.Length; j++)
            {
                for (int i = 0; i < thetaDiv; i++)
                {
                    int a = first + j * thetaDiv + i;
                    int b = first + j * thetaDiv + (i + 1) % thetaDiv;
                    int[] corners = { a, b, a + thetaDiv, b, b + thetaDiv, a + thetaDiv };
                    foreach (int corner in corners)
                    {
                        _Mesh.TriangleIndices.Add(corner);
                    }
                }
            }
        }
    }

    public static class MaterialHelper
    {
        /// <summary>
        /// A diffuse material of the brush with a white specular highlight of the given power,
        /// and an ambient glow of grey level ambient so that unlit faces are not black.
        /// </summary>
        public static Material CreateMaterial(Brush brush, double specularPower, byte ambient, bool freeze = true)
        {
            MaterialGroup material = new MaterialGroup();
            material.Children.Add(new DiffuseMaterial(brush));
            material.Children.Add(new SpecularMaterial(Brushes.White, specularPower));
            material.Children.Add(new EmissiveMaterial(new SolidColorBrush(Color.FromRgb(ambient, ambient, ambient))));
            if (freeze)
            {
                material.Freeze();
            }
            return material;
        }
    }

    /// <summary>
    /// A pipe from Point1 to Point2, rebuilt whenever one of its properties changes.
    /// </summary>
    public class PipeVisual3D : ModelVisual3D
    {
        public static readonly DependencyProperty Point1Property = DependencyPropertyEx.Register<Point3D, PipeVisual3D>(
            "Point1", new Point3D(0, 0, 0), (s, e) => s.UpdateModel());

        public static readonly DependencyProperty Point2Property = DependencyPropertyEx.Register<Point3D, PipeVisual3D>(
            "Point2", new Point3D(0, 0, 10), (s, e) => s.UpdateModel());

        public static readonly DependencyProperty DiameterProperty = DependencyPropertyEx.Register<double, PipeVisual3D>(
            "Diameter", 1, (s, e) => s.UpdateModel());

        public static readonly DependencyProperty InnerDiameterProperty = DependencyPropertyEx.Register<double, PipeVisual3D>(
            "InnerDiameter", 0, (s, e) => s.UpdateModel());

        public static readonly DependencyProperty ThetaDivProperty = DependencyPropertyEx.Register<int, PipeVisual3D>(
            "ThetaDiv", 36, (s, e) => s.UpdateModel());

        public static readonly DependencyProperty MaterialProperty = DependencyPropertyEx.Register<Material, PipeVisual3D>(
            "Material", null, (s, e) => s.UpdateModel());

        private readonly GeometryModel3D _Model = new GeometryModel3D();

        public PipeVisual3D()
        {
            Content = _Model;
            UpdateModel();
        }

        public Point3D Point1
        {
            get { return (Point3D)GetValue(Point1Property); }
            set { SetValue(Point1Property, value); }
        }

        public Point3D Point2
        {
            get { return (Point3D)GetValue(Point2Property); }
            set { SetValue(Point2Property, value); }
        }

        public double Diameter
        {
            get { return (double)GetValue(DiameterProperty); }
            set { SetValue(DiameterProperty, value); }
        }

        public double InnerDiameter
        {
            get { return (double)GetValue(InnerDiameterProperty); }
            set { SetValue(InnerDiameterProperty, value); }
        }

        public int ThetaDiv
        {
            get { return (int)GetValue(ThetaDivProperty); }
            set { SetValue(ThetaDivProperty, value); }
        }

        public Material Material
        {
            get { return (Material)GetValue(MaterialProperty); }
            set { SetValue(MaterialProperty, value); }
        }

        private void UpdateModel()
        {
            MeshBuilder builder = new MeshBuilder(false, false);
            builder.AddPipe(Point1, Point2, InnerDiameter, Diameter, ThetaDiv);
            _Model.Geometry = builder.ToMesh(true);
            _Model.Material = Material;
        }
    }

    /// <summary>
    /// Holds the manipulator's settings. Nothing reads a drag back from it, so it draws nothing.
    /// </summary>
    public class CombinedManipulator : ModelVisual3D
    {
        public bool CanRotateX { get; set; }
        public bool CanRotateY { get; set; }
        public bool CanRotateZ { get; set; }
        public bool CanTranslateX { get; set; }
        public bool CanTranslateY { get; set; }
        public bool CanTranslateZ { get; set; }
        public double Diameter { get; set; }
        public double InnerDiameter { get; set; }
        public double Length { get; set; }
        public double TransDiameter { get; set; }
        public double TransLength { get; set; }
        public Point3D Position { get; set; }
        public Point3D Pivot { get; set; }
    }

    /// <summary>
    /// An ambient light and two directional lights, the brighter one from behind the default
    /// view.
    /// </summary>
    public class DefaultLights : ModelVisual3D
    {
        public DefaultLights()
        {
            Model3DGroup lights = new Model3DGroup();
            lights.Children.Add(new AmbientLight(Color.FromRgb(64, 64, 64)));
            lights.Children.Add(new DirectionalLight(Color.FromRgb(192, 192, 192), new Vector3D(1, 0.5, -1)));
            lights.Children.Add(new DirectionalLight(Color.FromRgb(96, 96, 96), new Vector3D(-1, -0.5, 0.5)));
            Content = lights;
        }
    }

    /// <summary>
    /// A Viewport3D on the element's Background; its content is the viewport's Visual3D children.
    /// </summary>
    [ContentProperty("Children")]
    public class HelixViewport3D : Border
    {
        private readonly Viewport3D _Viewport = new Viewport3D();

        public HelixViewport3D()
        {
            Child = _Viewport;
        }

        public Visual3DCollection Children
        {
            get { return _Viewport.Children; }
        }

        public Camera Camera
        {
            get { return _Viewport.Camera; }
            set { _Viewport.Camera = value; }
        }

        /// <summary>
        /// Sets an orthographic camera's width to the diagonal of the bounds of everything shown,
        /// so that the whole model fits from any direction.
        /// </summary>
        public void ZoomExtents()
        {
            Rect3D bounds = Rect3D.Empty;
            foreach (Visual3D visual in Children)
            {
                bounds.Union(VisualTreeHelper.GetDescendantBounds(visual));
            }
            OrthographicCamera camera = Camera as OrthographicCamera;
            if (camera != null && !bounds.IsEmpty)
            {
                camera.Width = new Vector3D(bounds.SizeX, bounds.SizeY, bounds.SizeZ).Length;
            }
        }
    }
}

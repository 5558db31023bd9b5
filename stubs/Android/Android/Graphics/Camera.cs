// Stand-in of android.graphics.Camera: 3D rotations and translations of the drawing plane, seen
// from a camera at Location (in inches, 72 px each; by default 8 inches in front of the screen)
// and projected back onto the screen as a Matrix with perspective.
using System;
using System.Collections.Generic;

namespace Android.Graphics
{
    public partial class Camera : Java.Lang.Object
    {
        // 3D transform: rows X, Y, Z of (x, y, z, 1).
        double[] m = Identity();
        readonly Stack<double[]> saved = new Stack<double[]>();
        double lx, ly, lz = -8 * 72;

        public void Save() => saved.Push((double[])m.Clone());

        public void Restore() => m = saved.Pop();

        public void SetLocation(float x, float y, float z)
        {
            lx = x * 72.0;
            ly = y * 72.0;
            lz = z * 72.0;
        }

        public void RotateX(float deg)
        {
            double r = deg * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
            Apply(new double[] { 1, 0, 0, 0, 0, c, -s, 0, 0, s, c, 0 });
        }

        public void Translate(float x, float y, float z) => Apply(new double[] { 1, 0, 0, x, 0, 1, 0, y, 0, 0, 1, z });

        /// <summary>The screen matrix of the plane z = 0 as the camera sees it.</summary>
        public void GetMatrix(Matrix matrix)
        {
            // A point P (of the plane) goes to L + (P - L) * -lz / (Pz - lz) on the screen.
            double[] x = { m[0], m[1], m[3] }, y = { m[4], m[5], m[7] }, z = { m[8], m[9], m[11] };
            var v = new float[9];
            double w = z[2] - lz;
            for (int i = 0; i < 3; i++)
            {
                v[i] = (float)((lx * z[i] - lz * x[i]) / w);
                v[3 + i] = (float)((ly * z[i] - lz * y[i]) / w);
                v[6 + i] = (float)((i == 2 ? z[i] - lz : z[i]) / w);
            }
            matrix.Values = v;
        }

        // m = m * t (the new move applies first, as Android's camera does).
        void Apply(double[] t)
        {
            var r = new double[12];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 4; j++)
                    r[i * 4 + j] = m[i * 4] * t[j] + m[i * 4 + 1] * t[4 + j] + m[i * 4 + 2] * t[8 + j];
                r[i * 4 + 3] += m[i * 4 + 3];
            }
            m = r;
        }

        static double[] Identity() => new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0 };
    }
}

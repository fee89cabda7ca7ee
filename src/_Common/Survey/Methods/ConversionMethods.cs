using System;

namespace _Common.Survey.Methods
{
    /// <summary>
    /// Angle and distance conversions used by the observation screens and by instrument polling.
    /// Angles are zenith angles (90° is level); distances are in feet unless a name says metres.
    /// </summary>
    public class ConversionMethods
    {
        private _Application App;

        /// <summary>
        /// Metres in one US survey foot (1200/3937), the foot the LandXML export declares.
        /// </summary>
        private const double MetresPerFoot = 1200.0 / 3937.0;

        #region Constructor

        internal ConversionMethods(_Application app)
        {
            App = app;
        }

        #endregion

        #region Distances

        /// <summary>
        /// Converts feet to metres.
        /// </summary>
        internal double Calc_MetricDistance(double feet)
        {
            return feet * MetresPerFoot;
        }

        /// <summary>
        /// Converts metres to feet.
        /// </summary>
        internal double Calc_EnglishDistance(double meters)
        {
            return meters / MetresPerFoot;
        }

        /// <summary>
        /// Horizontal distance from a slope distance and its zenith angle. A face-two zenith (over
        /// 180°) is folded back to face one first.
        /// </summary>
        internal double Calc_HorizDistance(int z_deg, int z_min, double z_sec, double slope)
        {
            return slope * Math.Sin(ZenithRadians(z_deg, z_min, z_sec));
        }

        /// <summary>
        /// Vertical distance from a slope distance and its zenith angle, positive looking up.
        /// </summary>
        internal double Calc_VertDistance(int z_deg, int z_min, double z_sec, double slope)
        {
            return slope * Math.Cos(ZenithRadians(z_deg, z_min, z_sec));
        }

        /// <summary>
        /// Vertical distance from a horizontal distance and its zenith angle; 0 for a vertical sight.
        /// </summary>
        internal double Calc_VertDistanceFromHorz(int z_deg, int z_min, double z_sec, double horiz)
        {
            double z = ZenithRadians(z_deg, z_min, z_sec);
            if (Math.Abs(Math.Sin(z)) < 1e-12) return 0;
            return horiz * Math.Cos(z) / Math.Sin(z);
        }

        /// <summary>
        /// The zenith in radians, folded into 0°..180°.
        /// </summary>
        private double ZenithRadians(int z_deg, int z_min, double z_sec)
        {
            double z = z_deg + z_min / 60.0 + z_sec / 3600.0;
            if (z > 180) z = 360 - z;
            return z * Math.PI / 180.0;
        }

        #endregion

        #region Angles

        /// <summary>
        /// Reads the "D M S" display form and returns the angle in arc-seconds.
        /// </summary>
        internal double DisplayAngleToSeconds(string display_angle)
        {
            int deg, min;
            double sec;
            App.FormatMethods.DisplayAngleToComponents(display_angle, out deg, out min, out sec);
            return deg * 3600.0 + min * 60.0 + sec;
        }

        /// <summary>
        /// Converts arc-seconds to decimal degrees.
        /// </summary>
        internal double AngleDegreesFromSeconds(double seconds)
        {
            return seconds / 3600.0;
        }

        /// <summary>
        /// Splits decimal degrees into degrees, minutes and seconds, carrying rounded seconds up.
        /// </summary>
        internal void AngleComponentsFromDouble(double degrees, out int deg, out int min, out double sec)
        {
            double total_sec = Math.Round(degrees * 3600.0, 4);
            deg = (int)Math.Floor(total_sec / 3600.0);
            total_sec -= deg * 3600.0;
            min = (int)Math.Floor(total_sec / 60.0);
            sec = Math.Round(total_sec - min * 60.0, 4);
        }

        /// <summary>
        /// Converts radians to degrees, minutes and seconds in 0°..360°; false for NaN or infinity.
        /// </summary>
        internal bool RadiansToDegreeComponents(double radians, out int deg, out int min, out double sec, out string direction)
        {
            deg = 0;
            min = 0;
            sec = 0;
            direction = radians < 0 ? "-" : "+";
            if (double.IsNaN(radians) || double.IsInfinity(radians)) return false;

            double degrees = (radians * 180.0 / Math.PI) % 360.0;
            if (degrees < 0) degrees += 360.0;
            AngleComponentsFromDouble(degrees, out deg, out min, out sec);
            if (deg >= 360) deg -= 360;
            return true;
        }

        #endregion
    }
}

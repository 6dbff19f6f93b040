/*
 * Computes sunrise and sunset in hours for a date and position, and uses them to tell whether the
 * current local time is daytime. FNday turns the date into a day count, FNsun derives the sun's
 * longitude from it, f0 turns latitude and declination into the half-arc of daylight, and
 * GenSunRiseSetInGMT converts that into clock hours that IsDay shifts to local time.
 * GenSunRiseSetInGMT reads the static L that FNsun sets, so FNsun must run first.
 */
using System;
using System.Device.Location;

namespace Alrovia.Service.Misc
{
    public class DayNightHelper
    {
        const double pi = 3.141592653589793d;
        const double tpi = 6.283185307179586d;
        const double degs = 57.29577951308232d;
        const double rads = 0.017453292519943295d;
        const double SunDia = 0.53;
        const double AirRefr = 0.5666666666666667d;

        /// <summary>
        /// Written on every FNsun call; L is read later in GenSunRiseSetInGMT.
        /// </summary>
        private static double L;
        private static double g;
        private static double daylen;

        /// <summary>
        /// Integer day count where (m+9)/12 is 0 for January and February and 1 otherwise. Example:
        /// 2000-01-01 with h = 12 gives luku = 730531, so the result is 730531 - 730531.5 + 0.5 =
        /// 0.
        /// </summary>
        private static double FNday(int y, int m, int d, double h)
        {
            long tempLong1 = (long)((m + 9) / 12.0d);
            long tempLong2 = (long)(275 * m / 9.0d);
            long luku = ((-7 * (y + tempLong1)) / 4 + tempLong2 + d);
            luku = luku + y * 367;
            return ((long)luku) - 730531.5d + h / 24.0d;
        }  //* the dates 1900 March 1  - 2100 February 28 */

        /// <summary>
        /// Removes whole turns; the cast truncates toward zero, so a negative remainder gets one
        /// turn added, e.g. x = -1 gives 2π - 1 ≈ 5.283.
        /// </summary>
        private static double FNrange(double x)
        {
            double a = x / tpi;
            double b = tpi * (a - (long)(a));
            if (b < 0.0d) b = tpi + b;
            return b;
        } //* Reduce angle to within 0 - 2*pi */

        /// <summary>
        /// Find the ecliptic solar longitude lambda(t) in radians.
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        private static double FNsun(double d)
        {
            // Mean longitude of the Sun, in radians
            L = FNrange(4.894967873435816 + 0.017202792393721557 * d);
            //  Mean anomaly of the Sun, in radians
            g = FNrange(6.240040768070287 + 0.017201970343643867 * d);
            return FNrange(L + 0.03342305517569141 * Math.Sin(g) + 0.00034906585039886593 * Math.Sin(2 * g));
        }

        /// <summary>
        /// Half-arc of daylight in radians, within [0, π]: the tangent product is clamped to [-1,
        /// 1] before Asin and then shifted by π/2, so a clamped 1 gives π, -1 gives 0, and a zero
        /// product gives π/2, which is six hours. The offset's sign flips south of the equator.
        /// </summary>
        private static double f0(double lat, double declin)
        {
            double fo, dfo;

            //* SUN RADIUS Degrees */
            dfo = rads * (0.5 * SunDia + AirRefr);
            if (lat < 0.0) dfo = -dfo;
            fo = Math.Tan(declin + dfo) * Math.Tan(lat * rads);
            if (fo > 0.99999) fo = 1.0;   /* to avoid overflow */
            if (fo < -0.99999) fo = -1.0;

            fo = Math.Asin(fo) + pi / 2.0;
            return (fo);
        }

        /// <summary>
        /// Same calculation as f0, with a fixed 6 degree offset.
        /// </summary>
        private static double f1(double lat, double declin)
        {
            double fi, df1;

            // Civil twilight (-6 degrees)
            df1 = rads * 6.0;
            if (lat < 0.0) df1 = -df1;
            fi = Math.Tan(declin + df1) * Math.Tan(lat * rads);
            if (fi > 0.99999) fi = 1.0;
            if (fi < -0.99999) fi = -1.0;
            fi = Math.Asin(fi) + pi / 2.0;
            return fi;
        }

        /// <summary>
        /// Returns UTC hours, each wrapped once into [0, 24). The half-arc n1 is spread evenly
        /// around noon, then shifted by longit / 15 hours and by diff minutes. Example: n1 = π/2,
        /// longit = 0, diff = 0 gives rise 6 and set 18; when n1 is 0 or π both times end up equal.
        /// </summary>
        public static void GenSunRiseSetInGMT(int y, int m, int day, double latit, double longit, out double rise_time, out double set_time)
        {
            double tmrise, tmset;
            double d = FNday(y, m, day, 12.0);
            double Msun = FNsun(d);

            // Obliquity of the ecliptic in radians
            double Eoblecl = 23.439d * rads - 0.0000004d * rads * d;

            // Sun's Right Ascension in radians
            double Sunrightascension = Math.Atan2(Math.Cos(Eoblecl) * Math.Sin(Msun), Math.Cos(Msun));

            // Sun's Declination in radians
            double Sundeclin = Math.Asin(Math.Sin(Eoblecl) * Math.Sin(Msun));

            // 2π is added when L < π; diff then converts A into minutes at 1440 per turn, so A =
            // 2π gives 0.
            double A = L - Sunrightascension;
            if (L < pi)
            {
                A = A + tpi;
            } /* quadrant */

            double diff = 1440 * (1 - A / tpi);

            double n1 = f0(latit, Sundeclin);
            double n2 = f1(latit, Sundeclin);

            double tempAr2 = n2 - n1;
            double roundTime = 12.0 * tempAr2 / pi;

            daylen = degs * n1 / 7.5;

            if (daylen < 0.0001)
            {
                daylen = 0.0d;
            }

            tmrise = 12 - 12 * n1 / pi - longit / 15 + diff / 60;
            tmset = 12 + 12 * n1 / pi - longit / 15 + diff / 60;

            double temp = 90 + Sundeclin * degs - latit;

            if (latit < Sundeclin * degs)
            {
                temp = 180 - temp;
            }
            rise_time = tmrise;
            set_time = tmset;

            if (rise_time >= 24)
            {
                rise_time = rise_time - 24;
            }
            else if (rise_time < 0)
            {
                rise_time = rise_time + 24;
            }
            if (set_time >= 24)
            {
                set_time = set_time - 24;
            }
            else if (set_time < 0)
            {
                set_time = set_time + 24;
            }
        }
        /// <summary>
        /// timeZoneBias is local minus UTC in hours, e.g. +2 in a UTC+2 zone. Equal rise and set
        /// fall back to a fixed 06:00 to 19:00 window; a rise after set means daylight spans
        /// midnight, so time on either side of it counts as day.
        /// </summary>
        public static bool IsDay(GeoCoordinate location)
        {

            bool bit = true;
            DateTime dt = DateTime.Now;
            double rtime = 0;
            double stime = 0;
            DayNightHelper.GenSunRiseSetInGMT(dt.Year, dt.Month, dt.Day, location.Latitude, location.Longitude, out rtime, out stime);
            double timeZoneBias = (dt - dt.ToUniversalTime()).TotalHours;
            rtime += timeZoneBias;
            stime += timeZoneBias;
            if ( rtime >= 24)
            {
                rtime -= 24;
            }else if (rtime < 0)
            {
                rtime += 24;
            }
            if (stime >= 24)
            {
                stime -= 24;
            }
            else if (stime < 0)
            {
                stime += 24;
            }

            if (stime - rtime < 1e-6f && stime - rtime > -1e-6f)
            {

                if (dt.Hour >= 6 && dt.Hour < 19)
                {
                    return bit;
                }
                else
                {
                    bit = false;
                }

            }
            else
            {
                int hour = dt.Hour;
                int min = dt.Minute;
                // 18:45 becomes 18.75; seconds are ignored.
                double nowTime = ((double)hour) + ((double)min) / 60;
                if (rtime < stime)
                {
                    if (nowTime >= rtime && nowTime < stime)
                    {
                        return bit;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (nowTime >= rtime || nowTime < stime)
                    {
                        return bit;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return bit;
        }
    }
}

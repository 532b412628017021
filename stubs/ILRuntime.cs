// Stand-in for the ILRuntime extension methods that the scripts call.
using System;

namespace ILRuntime.Runtime
{
    public static class Extensions
    {
        public static int ToInt32(this float value)
        {
            return Convert.ToInt32(value);
        }

        public static int ToInt32(this string value)
        {
            return Convert.ToInt32(value);
        }
    }
}

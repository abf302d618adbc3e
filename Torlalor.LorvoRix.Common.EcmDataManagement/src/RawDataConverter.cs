using System;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// This class contains methods to convert bytes to the types and 
    /// back again.
    /// </summary>
    public static class RawDataConverter
    {
        /// <summary>
        /// Converts to an UInt8.
        /// </summary>
        /// <param name="data">The data to convert from.</param>
        /// <returns>The UInt8.</returns>
        public static UInt16 ToUInt8(byte[] data)
        {
            // Only data[0] is read; the result is widened to UInt16 even though the name says 8
            // bits.
            return (UInt16)(data[0]);
        }

        /// <summary>
        /// Converts to an UInt16.
        /// </summary>
        /// <param name="data">The data to convert from.</param>
        /// <returns>The UInt16.</returns>
        public static UInt16 ToUInt16(byte[] data)
        {
            // The bytes are big-endian, most significant first. For example, {0x12, 0x34} gives
            // 0x1234 = 4660. Shorter arrays throw IndexOutOfRangeException.
            return (UInt16)(((UInt16)(data[0] << 8)) + data[1]);
        }

        /// <summary>
        /// Converts to an UInt24.
        /// </summary>
        /// <param name="data">The data to convert from.</param>
        /// <returns>The UInt24.</returns>
        public static UInt32 ToUInt24(byte[] data)
        {
            // Big-endian over three bytes. For example, {0x01, 0x02, 0x03} gives 0x010203 = 66051.
            return ((UInt32)data[0] << 16) + ((UInt32)data[1] << 8) + ((UInt32)data[2]);
        }

        /// <summary>
        /// Converts to an UInt32.
        /// </summary>
        /// <param name="data">The data to convert from.</param>
        /// <returns>The UInt32.</returns>
        public static UInt32 ToUInt32(byte[] data)
        {
            // Big-endian over four bytes, so data[0] supplies bits 31 to 24.
            return ((UInt32)data[0] << 24) + ((UInt32)data[1] << 16)
                + ((UInt32)data[2] << 8) + ((UInt32)data[3]);
        }

        /// <summary>
        /// Converts to an UInt32, treating the float as the raw 32-bit data.
        /// </summary>
        /// <param name="fpv">The float to convert from.</param>
        /// <returns>The UInt32.</returns>
        public static UInt32 ToUInt32(double fpv)
        {
            UInt32 retVal = 0;
            UInt32 mntBuf = 0x0;
            int exponent = 0;
            int i = 0;
            double step = 1;
            // take out sign bit
            double mantissa = (fpv > 0) ? fpv : fpv * -1;

            if (mantissa == 0)
            {
                return 0;
            }

            // Zero has already returned above, so only negative values take the sign bit.
            retVal += (UInt32)((fpv > 0) ? 0 : 0x80000000);

            if (mantissa >= 1)
            {
                // number is greater than 1 (e.g. 123.0)
                while ((mantissa / step) >= 1)
                {
                    step *= 2;
                    exponent++;
                }
                step /= 2;
                exponent--;
            }
            else
            {
                // number is less than 1 (e.g. 0.045)
                while ((mantissa / step) < 2)
                {
                    step /= 2;
                    exponent--;
                }
                step *= 2;
                exponent++;
            }

            for (i = 23; i >= 0; i--)
            {
                if ((mantissa / step) >= 1)
                {
                    mntBuf += (UInt32)(0x1 << i);
                    mantissa -= step;
                }
                step /= 2;
            }

            // The bias of 127 is added here. A negative or overflowing biased exponent spills into
            // the sign bit because it is shifted without a mask.
            exponent += 0x7F;

            retVal += (UInt32)(exponent << 23);

            retVal += mntBuf & 0x7FFFFF;

            return retVal;
        }

        /// <summary>
        /// Converts to a floating point number, with exponent.
        /// </summary>
        /// <param name="data">The data to convert from.</param>
        /// <returns>The floating point number.</returns>
        public static double ToFloat(byte[] data)
        {
            double value = 0.0;
            double mantissa = 0.0;
            double weight = 0.5;

            if (data.Length == 4)
            {
                /*
                 * the bit layout of a single precision IEEE-754 floating point
                 * number is as follows:
                 * 
                 *  <sign:1bit><exponent - 8bits><fractional part - 23bits>
                 *  
                 * so for sign we are interested in the MSB data[0]
                 * 
                 * exponent is overlapping the MSB and LSB so we take the lower 
                 * 7bits of data[0] and top bit of data[1]
                 * then remove the offset 127 - thus the range of exp is
                 *  -127..128...
                 *  
                 * the mantissa is formed from the lower 7 bits of data[1], 
                 * data[2] and data[3].
                 * */
                int sign = ((data[0] & 0x80) >> 7) == 0 ? 1 : -1;
                // The 8-bit exponent straddles data[0] and data[1]. For example, 0x3F, 0x80 gives
                // 127 - 127 = 0.
                int exp = (((data[0] & 0x7F) << 1) +
                    ((data[1] & 0x80) >> 7)) - 127;  // -127 to 128
                // This packs the 23 fraction bits into bits 23 to 1, so the 0x800000 test below
                // starts at the top fraction bit. The shift by 1 leaves bit 0 unused.
                uint n = (((uint)data[1] & 0x7F) << 17) +
                    (((uint)data[2]) << 9) +
                    (((uint)data[3]) << 1);

                /* start at the top fraction bit, convert bits to fractional value 
                 * start with .5 and then calculate 1/2, 1/4 and so on for 
                 * each consequtive bit. if bit is on  add up the fractional */
                for (int i = 0; i < 23; i++)
                {
                    if ((n & 0x800000) > 0)// sign the bit pattern
                    {
                        mantissa += weight; // add current weight
                    }

                    n <<= 1;     // shift left one must now divide by two
                    weight /= 2; // the weight as a fractional.
                }
                // An all-zero exponent is treated as subnormal with no implicit 1, but it is
                // scaled by 2^127 rather than 2^126. An exponent of 128 (infinity or NaN) is
                // returned as a large finite value.
                if (exp != -127) // add one to mantissa, unless a
                    mantissa++;  //infinitesimal floating point

                /* scale the mantissa by 2 to the power of the exponent */
                if (exp > 0)
                {
                    value = sign * mantissa * Math.Pow(2, exp);
                }
                else
                {
                    exp *= -1;
                    value = sign * mantissa / Math.Pow(2, exp);
                }
            }
            else
            {
                // Any length other than 4 returns 0.0 in release builds; only debug builds assert.
                System.Diagnostics.Debug.Assert(data.Length 
                    == 4, "Raw data is not 4 bytes!");
            }

            return value;
        }

        /// <summary>
        /// Converts to a string. Strings must be null terminated. 
        /// Since it is possible to read the wrong 255 chars of memory, we 
        /// must be defensive and check for overflow.
        /// </summary>
        /// <param name="data">The data to convert from.</param>
        /// <param name="length">The size of the data.</param>
        /// <returns>The string.</returns>
        public static string ToString(byte[] data, UInt16 length)
        {
            // Bytes map straight to chars, so 0x80 to 0xFF become Latin-1 code points. Reading
            // stops at the first zero byte or at length, so a missing terminator is cut off at
            // length, and data shorter than length throws.
            char[] cData = new char[length];
            
            for (int i = 0; i < length; i++)
            {
                if (data[i] == 0)
                {
                    length = (UInt16)i;
                    break;
                }
                cData[i] = (char)data[i];
            }

            string rtnStr = new string(cData, 0, length);

            // Leading and trailing whitespace is trimmed, so padded fields come back without their
            // spaces.
            rtnStr = rtnStr.Trim();
            return rtnStr;
        }
    }
}

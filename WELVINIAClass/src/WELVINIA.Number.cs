/*
 * Seven script methods for numbers: format, integer, max, min, multiple, random and round. Each
 * one reads its arguments by position from the node with TryGetAttribute. It stops with Error as
 * soon as an argument can't be read, and otherwise writes one result with SetReturnValue and
 * returns Continue. No method keeps state between calls; the only field in each, _Parent, is the
 * owning class, which Return reports as well.
 */
namespace WELVINIAClass
{
    using System;
    using System.Security.Cryptography;
    using WELVINIA;

    #region WELVINIAMethodNumberFormat

    public class WELVINIAMethodNumberFormat : XMLSIMethod
    {
        /// <summary>
        /// Set through Parent; Return hands back this same object as the method's result class.
        /// </summary>
        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return
        {
            get { return _Parent; }
        }

        public string Name
        {
            get { return "format"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "value" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            // Argument 0 is the number and argument 1 is the pattern; both must be readable or the
            // call ends with Error.
            double value;
            if (!node.TryGetAttribute(shell, 0, out value))
            {
                return WELVINIAReturn.Error;
            }

            string pattern;
            if (!node.TryGetAttribute(shell, 1, out pattern))
            {
                return WELVINIAReturn.Error;
            }

            // The pattern is spliced into a composite format item, so pattern "0.00" with 3.14159
            // gives "{0:0.00}" and a result of 3.14, with separators from the current culture. A
            // pattern that contains braces changes the item and can make string.Format throw
            // FormatException.
            string format = "{0:" + pattern + "}";
            node.SetReturnValue(shell, string.Format(format, value));

            return WELVINIAReturn.Continue;
        }
    }

    #endregion

    #region WELVINIAMethodNumberInteger

    public class WELVINIAMethodNumberInteger : XMLSIMethod
    {
        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return
        {
            get { return _Parent; }
        }

        public string Name
        {
            get { return "integer"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "value" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            // TryGetAttribute does the conversion to int, and the value is returned unchanged.
            int value;
            if (!node.TryGetAttribute(shell, 0, out value))
            {
                return WELVINIAReturn.Error;
            }

            node.SetReturnValue(shell, value);

            return WELVINIAReturn.Continue;
        }
    }

    #endregion

    #region WELVINIAMethodNumberMax

    public class WELVINIAMethodNumberMax : XMLSIMethod
    {
        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return
        {
            get { return _Parent; }
        }

        public string Name
        {
            get { return "max"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "value" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            // Two required arguments, at positions 0 and 1, both read as double.
            double first;
            if (!node.TryGetAttribute(shell, 0, out first))
            {
                return WELVINIAReturn.Error;
            }

            double second;
            if (!node.TryGetAttribute(shell, 1, out second))
            {
                return WELVINIAReturn.Error;
            }

            // Math.Max returns NaN if either side is NaN, so max(NaN, 5) gives NaN.
            node.SetReturnValue(shell, Math.Max(first, second));

            return WELVINIAReturn.Continue;
        }
    }

    #endregion

    #region WELVINIAMethodNumberMin

    public class WELVINIAMethodNumberMin : XMLSIMethod
    {
        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return
        {
            get { return _Parent; }
        }

        public string Name
        {
            get { return "min"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "value" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            double first;
            if (!node.TryGetAttribute(shell, 0, out first))
            {
                return WELVINIAReturn.Error;
            }

            double second;
            if (!node.TryGetAttribute(shell, 1, out second))
            {
                return WELVINIAReturn.Error;
            }

            // As with Max, Math.Min returns NaN when either argument is NaN.
            node.SetReturnValue(shell, Math.Min(first, second));

            return WELVINIAReturn.Continue;
        }
    }

    #endregion

    #region WELVINIAMethodNumberMultiple

    public class WELVINIAMethodNumberMultiple : XMLSIMethod
    {
        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return
        {
            get { return _Parent; }
        }

        public string Name
        {
            get { return "multiple"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "value" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            double value;
            if (!node.TryGetAttribute(shell, 0, out value))
            {
                return WELVINIAReturn.Error;
            }

            double step;
            if (!node.TryGetAttribute(shell, 1, out step))
            {
                return WELVINIAReturn.Error;
            }

            // Rounds value up to the next multiple of step. For value 7 and step 3, count =
            // Floor(2.33) = 2 and the remainder is 7 - 6 = 1 > 0, so value becomes 9. Value 6
            // leaves remainder 0 and stays 6. Value -7 gives count -3 and remainder 2, so the
            // result is -6.
            double count = Math.Floor(value / step);
            // With step 0 the division gives infinity or NaN, so count * step is NaN, the test is
            // false, and value comes back unchanged.
            if (value - count * step > 0d)
            {
                value = (count + 1d) * step;
            }

            node.SetReturnValue(shell, value);

            return WELVINIAReturn.Continue;
        }
    }

    #endregion

    #region WELVINIAMethodNumberRandom

    public class WELVINIAMethodNumberRandom : XMLSIMethod
    {
        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return
        {
            get { return _Parent; }
        }

        public string Name
        {
            get { return "random"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "value" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            // A new Random is built on every call, seeded from four cryptographic random bytes, so
            // no generator state carries over from one call to the next.
            Random random = new Random(GetRandomSeed());

            // With argument 0 the result lies in [0, max): max 10 gives 0 to 9, max 0 or 1 gives
            // 0, and a negative max makes Next throw ArgumentOutOfRangeException. Without argument
            // 0 the result lies in [0, int.MaxValue).
            if (node.ContainsAttribute(0))
            {
                int max;
                if (!node.TryGetAttribute(shell, 0, out max))
                {
                    return WELVINIAReturn.Error;
                }
                node.SetReturnValue(shell, random.Next(max));
            }
            else
            {
                node.SetReturnValue(shell, random.Next());
            }

            return WELVINIAReturn.Continue;
        }

        private int GetRandomSeed()
        {
            // BitConverter reads the four bytes in machine byte order, so the seed can be any int,
            // negatives included, and the Random constructor accepts all of them.
            byte[] bytes = new byte[4];
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
            rng.GetBytes(bytes);
            return BitConverter.ToInt32(bytes, 0);
        }
    }

    #endregion

    #region WELVINIAMethodNumberRound

    public class WELVINIAMethodNumberRound : XMLSIMethod
    {
        private XMLSIClass _Parent;

        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return
        {
            get { return _Parent; }
        }

        public string Name
        {
            get { return "round"; }
        }

        public string[] Parameters
        {
            get { return new string[] { "value" }; }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            // Both arguments are required: the value at position 0 and the count of fractional
            // digits at position 1.
            double value;
            if (!node.TryGetAttribute(shell, 0, out value))
            {
                return WELVINIAReturn.Error;
            }

            int digits = 0;
            if (!node.TryGetAttribute(shell, 1, out digits))
            {
                return WELVINIAReturn.Error;
            }

            // Math.Round(double, int) rounds midpoints to even, so 2.5 with 0 digits gives 2 and
            // 3.5 gives 4. Digits outside 0 to 15 make it throw ArgumentOutOfRangeException, which
            // is not caught here.
            node.SetReturnValue(shell, Math.Round(value, digits));

            return WELVINIAReturn.Continue;
        }
    }

    #endregion
}

/*
 * Shared static helpers for the add-in: a WPF validation rule that accepts only whole numbers of
 * at least one, an exception reporter that shows a warning box and beeps, a check that the 3D
 * plugin's COM control can be created, and a builder for situation tags.
 */
using System;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Globalization;
using System.Runtime.InteropServices;

namespace GLview3DPluginAddins
{
    public class PositiveIntegerNonZeroRule : ValidationRule
    {
        public PositiveIntegerNonZeroRule()
        {
        }
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int stepValue = 0;

            try
            {
                // An empty string skips parsing and leaves stepValue at 0, so the check below
                // rejects it; a null or non-string value throws inside the try and is reported as
                // illegal characters.
                if (((string)value).Length > 0)
                    stepValue = Int32.Parse((String)value);
            }
            catch (Exception e)
            {
                return new ValidationResult(false, "Illegal characters or " + e.Message);
            }

            if (stepValue < 1)
            {
                return new ValidationResult(false, "Please enter situation number as a positive number");
            }
            return new ValidationResult(true, null);
        }
    }

    public class VSTOCommon
    {
        public const string glView3DPluginProgId = "GLview3DPlugin.GLview3DPluginCtrl.1";

        public static void defaultExceptionHandling(Exception ex)
        {
            System.Windows.Forms.MessageBox.Show(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            System.Console.Beep();
        }

        public static bool canCreateComControl(string progId)
        {
            try
            {
                // The instance is created only to prove the ProgID is usable and is released at
                // once; an unknown ProgID gives a null type, so creation throws and false is
                // returned.
                Marshal.ReleaseComObject(Activator.CreateInstance(Type.GetTypeFromProgID(progId)));
            }
            catch
            {
                return false;
            }

            return true;
        }

        public static bool verify3DPluginInstallation()
        {
            if (!canCreateComControl(glView3DPluginProgId))
            {
                return false;
            }

            return true;
        }

        public static string GenerateTag(string elementType, bool refSituation, bool genericElement, int situationNumber)
        {
            // Example: ("NODE", true, false, 3) gives "REF_SIT3_NODE"; with genericElement true
            // the number is dropped, giving "REF_SIT_NODE".
            return (refSituation ? "REF_" : "") + 
                "SIT" +
                (genericElement ? "" : Convert.ToString(situationNumber)) +
                "_" + elementType;
        }

    }

}

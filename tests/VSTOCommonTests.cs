/*
 * Checks tag building for the plain, generic and reference cases, and that the control lookup
 * reports false for an unknown ProgID.
 */
using GLview3DPluginAddins;
using Xunit;

namespace Tests
{
    public class VSTOCommonTests
    {
        [Fact]
        public void GenerateTagBuildsSituationGenericAndReferenceTags()
        {
            Assert.Equal("SIT3_Box", VSTOCommon.GenerateTag("Box", false, false, 3));
            // Generic drops the situation number, and reference adds a REF_ prefix.
            Assert.Equal("SIT_Box", VSTOCommon.GenerateTag("Box", false, true, 3));
            Assert.Equal("REF_SIT3_Box", VSTOCommon.GenerateTag("Box", true, false, 3));
        }

        [Fact]
        public void ControlCheckIsFalseWhereNoControlHasTheProgId()
        {
            Assert.False(VSTOCommon.canCreateComControl("No.Such.Control.1"));
            // The viewer control is not installed on a test machine.
            Assert.False(VSTOCommon.verify3DPluginInstallation());
        }
    }
}

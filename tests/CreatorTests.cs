/*
 * Checks that the DLL's creator reports one class name and builds the activity from that name,
 * already linked to its exception manager. It also checks that the activity's Init returns 0 and
 * that an unknown name yields null.
 */
using AlneLor.Activity;
using NovelGeneralCreatorNS;
using NovelGeneralFactoryNS;
using Xunit;

namespace AlneLor.Tests
{
    public class CreatorTests
    {
        [Fact]
        public void CreatorMakesTheActivityLinkedToItsExceptionManager()
        {
            INovelGeneralCreator creator = new DllMain().CreateGFCreator();
            // Whatever list is assigned, the creator afterwards reports only its own class name.
            creator.GFClassList = new[] { "Other" };

            var activity = Assert.IsType<NovelSPECTTOMOAcqActivity>(creator.CreateObject(creator.GFClassList[0]));

            Assert.Equal(new[] { "AlneLor" }, creator.GFClassList);
            Assert.Same(activity, activity.SPECTScanExceptionMgr.GeneralActivity);
            Assert.Equal(typeof(NovelSPECTTOMOAcqActivity), activity.SPECTScanExceptionMgr.CurrentActiveType);
            Assert.Equal(0, activity.Init());
            Assert.Null(creator.CreateObject("Nothing"));
        }
    }
}

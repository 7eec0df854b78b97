/*
 * Acts as this assembly's INovelGeneralCreator: GFClassList reports the one supported class name,
 * and CreateObject turns that name into a new NovelSPECTTOMOAcqActivity. The entry point in
 * NovelGeneralFactoryNS returns an instance of this class, and callers then ask it for objects by
 * name.
 */
using AlneLor.Activity;
using NovelGeneralCreatorNS;

namespace AlneLor.GFCreator
{
    /// <summary>
    /// 断层采集界面和类的实例的通用构造类
    /// 补全INovelGeneralCreator接口
    /// </summary>
    public class NovelGFCreator : INovelGeneralCreator
    {
        /// <summary>
        /// 该创建器支持的类名
        /// </summary>
        private string[] SupportClassNames = { "AlneLor" };

        /// <summary>
        /// 支持的类列表，有程序集的构造类来维护和创建
        /// </summary>
        public string[] GFClassList
        {
            get
            {
                return SupportClassNames;
            }
            // The setter discards its value, so the list stays the single built-in name.
            set
            {

            }
        }

        /// <summary>
        /// 创造类的实例
        /// </summary>
        /// <param name="strClassName">类名称</param>
        /// <returns>断层采集活动</returns>
        public object CreateObject(string strClassName)
        {
            object newObj = null;
            // Any name other than the one listed returns null.
            switch (strClassName)
            {
                case "AlneLor":
                    var activity = new NovelSPECTTOMOAcqActivity();
                    // The activity's exception manager is pointed back at the activity and its
                    // type before the object is handed out.
                    activity.SPECTScanExceptionMgr.GeneralActivity = activity;
                    activity.SPECTScanExceptionMgr.CurrentActiveType = typeof(NovelSPECTTOMOAcqActivity);
                    newObj = activity;
                    break;
            }
            return newObj;
        }
    }
}

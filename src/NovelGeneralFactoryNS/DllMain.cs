/*
 * Exposes the factory entry point that hands out a new NovelGFCreator as the assembly's
 * INovelGeneralCreator.
 */
using NovelGeneralCreatorNS;
using AlneLor.GFCreator;

namespace NovelGeneralFactoryNS
{
    public class DllMain
    {
        /// <summary>
        /// 获取通用构造类对象
        /// </summary>
        /// <returns>获取生产该程序集内所有对象的通用对象</returns>
        public INovelGeneralCreator CreateGFCreator()
        {
            return new NovelGFCreator();
        }
    }
}

/*
 * Holds skill templates by ID in one lazily created instance; the private constructor stores
 * itself in mInstance, which is why GetInstance discards the new expression. Adding keeps the
 * first template for an ID, while removing an unknown ID does nothing and looking one up returns
 * null.
 */
using System.Collections.Generic;

namespace XSangoCommon.Plugin
{
    public class XSGSkillTemplateManager
    {
        private Dictionary<int, XSGSkillTemplate> mMap = null;

        private XSGSkillTemplateManager() 
        {
            mInstance = this;

            mMap = new Dictionary<int, XSGSkillTemplate>();
            
        }

        static XSGSkillTemplateManager mInstance = null;
        public static XSGSkillTemplateManager GetInstance()
        {
            if (mInstance == null)
            {
                new XSGSkillTemplateManager();
            }
            return mInstance;
        }

        public void AddSkillTemplate(XSGSkillTemplate template)
        {
            if (mMap == null || template == null)
                return;
            // A duplicate ID is ignored silently; remove the old template first to replace it.
            if (mMap.ContainsKey(template.GetID()))
            {
                return;
            }
            mMap[template.GetID()] = template;
        }

        public void RemoveSkillTemplate(int id)
        {
            if (mMap == null)
                return;
            if (!mMap.ContainsKey(id))
            {
                return;
            }
            mMap.Remove(id);
        }

        public XSGSkillTemplate GetSkillTemplate(int id)
        {
            if (mMap == null)
                return null;
            if (mMap.ContainsKey(id))
            {
                return mMap[id];
            }

            return null;
        }


    }
}

/*
 * Builds, at run time, a public enum with an Int32 underlying type in the given dynamic module
 * from the names in Members. Each name's value is its position in the list.
 */
using System;
using System.Collections.Generic;

using System.Reflection.Emit;
using System.Reflection;

namespace WorldBuilderEngine
{
    public class CustomEnum
    {
        public CustomEnum(ModuleBuilder pmModule)
        {
            m_pmModule = pmModule;
            Members = new List<string>();
        }

        public List<string> Members;

        public Type GenerateType()
        {
            Type pmInt = System.Type.GetType("System.Int32");

            // The counter is static, so it is shared by every CustomEnum and names the types
            // CustomEnum0, CustomEnum1 and so on. It only advances after DefineEnum returns.
            string sTypeName = string.Format("CustomEnum{0}", sm_uiGeneratedTypes);

            EnumBuilder pmEnumBuilder = m_pmModule.DefineEnum(sTypeName, TypeAttributes.Public, pmInt);

            ++sm_uiGeneratedTypes;

            //	Add the members
            for(int i = 0; i < Members.Count;++i)
            {
                // Members ["Grass", "Desert"] gives Grass = 0 and Desert = 1.
                pmEnumBuilder.DefineLiteral(Members[i], i);
            }//	for()

            return pmEnumBuilder.CreateType();

        }//	GenerateType()

        private ModuleBuilder m_pmModule;
        private static uint sm_uiGeneratedTypes = 0; 
    };//	class CustomEnum
}//	namespace WorldBuilderEngine

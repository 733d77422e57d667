/*
 * Describes one named, typed property with a default value and emits it into a dynamic type. Build
 * adds a private backing field named "m_" plus the name, and public get_ and set_ accessors that
 * read and write that field. After the type is created, Initialize sets the property on an
 * instance of it to the default through reflection. CustomType keeps these by name and calls both.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace WorldBuilderEngine
{
    public class CustomField
    {
        public string Name;
        public Type FieldType;
        public object DefaultValue;

        /// <summary>
        /// A null source gives an empty name, no type and no default. Otherwise the three values
        /// are assigned over, so a default that is a reference object is the same object in both.
        /// </summary>
        public CustomField(CustomField pmCopyFrom)
        {
            Name = string.Empty;
            FieldType = null;
            DefaultValue = null;

            if(pmCopyFrom != null)
            {
                Name = pmCopyFrom.Name;
                FieldType = pmCopyFrom.FieldType;
                DefaultValue = pmCopyFrom.DefaultValue;
            }//if()
        }//	CustomField()

        public CustomField(Type pmType, string sName,object pmDefaultValue)
        {
            Name = sName;

            FieldType = pmType;
            DefaultValue = pmDefaultValue;

        }//	CustomField()

        public void Build(TypeBuilder pmTypeBuilder)
        {
            // For Name "Height" this emits the field m_Height, the property Height and the methods
            // get_Height and set_Height. Build can only run before the builder's type is created.
            FieldBuilder pmMemberField = pmTypeBuilder.DefineField(
                                            string.Format("m_{0}", Name),
                                            FieldType,
                                            FieldAttributes.Private);
            PropertyBuilder pmPropertyBuilder =
                                pmTypeBuilder.DefineProperty(
                                            Name,
                                            PropertyAttributes.HasDefault,
                                            FieldType,
                                            null);

            MethodBuilder pmGetMethod = pmTypeBuilder.DefineMethod(
                                            string.Format("get_{0}", Name),
                                            MethodAttributes.Public |
                                                MethodAttributes.SpecialName |
                                                MethodAttributes.HideBySig,
                                            this.FieldType,
                                            Type.EmptyTypes);

            // Getter body: load this, read the backing field and return it.
            ILGenerator pmIL = pmGetMethod.GetILGenerator();
            pmIL.Emit(OpCodes.Ldarg_0);
            pmIL.Emit(OpCodes.Ldfld, pmMemberField);
            pmIL.Emit(OpCodes.Ret);

            pmPropertyBuilder.SetGetMethod(pmGetMethod);

            MethodBuilder pmSetMethod =
                pmTypeBuilder.DefineMethod(
                    string.Format("set_{0}", Name),
                    MethodAttributes.Public |
                        MethodAttributes.SpecialName |
                        MethodAttributes.HideBySig,
                    null, new Type[] { this.FieldType });
            // Setter body: load this and the value argument, then store the value into the backing
            // field.
            pmIL = pmSetMethod.GetILGenerator();
            pmIL.Emit(OpCodes.Ldarg_0);
            pmIL.Emit(OpCodes.Ldarg_1);
            pmIL.Emit(OpCodes.Stfld, pmMemberField);
            pmIL.Emit(OpCodes.Ret);

            pmPropertyBuilder.SetSetMethod(pmSetMethod);

        }//	Build()

        public void Initialize(object pmInstance)
        {

            // A null instance, or one whose type has no public property of this name, is left as
            // it is. Otherwise the default must be assignable to the property's type for SetValue
            // to succeed.
            if (pmInstance != null)
            {
                PropertyInfo pmProperty = pmInstance.GetType().GetProperty(Name);

                if (pmProperty != null)
                {
                    pmProperty.SetValue(pmInstance, DefaultValue, null);
                }//if()
            }//if()
        }//	Initialize()
    }//	class CustomField
}//	namespace WorldBuilderEngine

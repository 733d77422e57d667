/*
 * Keeps a set of CustomField definitions keyed by name and turns them into a run-time class in a
 * dynamic module, with each field becoming a public property. Initialize fills an instance of the
 * generated type with the defaults. Convert carries values from an instance of an older format's
 * type into an instance of this format's type, matching properties by name. A copy shares the
 * module but gets its own CustomField objects.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

namespace WorldBuilderEngine
{
    public class CustomType
    {
        /// <summary>
        /// Copying from null leaves the module null, and GenerateType on such an object then
        /// returns null. Each field is cloned, but a default that is a reference object stays
        /// shared with the source.
        /// </summary>
        public CustomType(CustomType pmCopyFrom)
        {
            m_pmFields = null;
            m_pmModule = null;

            m_pmFields = new Dictionary<string, CustomField>();

            if(pmCopyFrom != null)
            {
                m_pmModule = pmCopyFrom.m_pmModule;

                foreach(string sKey in pmCopyFrom.m_pmFields.Keys)
                {
                    m_pmFields[sKey] = new CustomField(pmCopyFrom.m_pmFields[sKey]);
                }//if()
            }//if()
        }//	CustomType()

        public CustomType(ModuleBuilder pmModule)
        {
            m_pmFields = null;
            m_pmModule = pmModule;

            m_pmFields = new Dictionary<string,CustomField>();

        }//	CustomType()

        public bool Empty
        {
            get
            {
                return m_pmFields.Count == 0;
            }//	get()
        }//	empty

        /// <summary>
        /// A null field, or one with a null or empty name, is ignored. A second field with the same
        /// name replaces the first.
        /// </summary>
        public void AddField(CustomField pmField)
        {
            if(pmField != null)
            {
                if(!string.IsNullOrEmpty(pmField.Name))
                {
                    m_pmFields[pmField.Name] = pmField;
                }//if()
            }//if()

        }//	AddField()

        /// <summary>
        /// A null or empty name is ignored, and removing an unknown name does nothing.
        /// </summary>
        public void RemoveField(string sFieldName)
        {
            if(!string.IsNullOrEmpty(sFieldName))
            {
                m_pmFields.Remove(sFieldName);
            }//if()

        }//	RemoveField()

        public IEnumerable<string> FieldNames
        {
            get
            {
                return m_pmFields.Keys;
            }//	get()
        }//	FieldNames

        /// <summary>
        /// An unknown name returns null; a null name throws from the dictionary lookup.
        /// </summary>
        public CustomField GetField(string sFieldName)
        {
            CustomField pmField = null;

            if(m_pmFields.TryGetValue(sFieldName,out pmField))
            {
                return pmField;
            }//if()

            return null;
        }//	GetField()

        /// <summary>
        /// A static counter shared by all CustomType objects names the types CustomType0,
        /// CustomType1 and so on. Properties are emitted in the dictionary's enumeration order. A
        /// format with no fields still yields a type with no properties.
        /// </summary>
        public Type GenerateType()
        {
            if(m_pmModule == null)
            {
                return null;
            }//if()

            string sTypeName = string.Format("CustomType{0}", sm_uiGeneratedTypes);

            TypeBuilder pmBuilder = m_pmModule.DefineType(sTypeName, TypeAttributes.Public);

            ++sm_uiGeneratedTypes;

            foreach (CustomField pmField in m_pmFields.Values)
            {
                pmField.Build(pmBuilder);
            }//foreach()

            return pmBuilder.CreateType();

        }//	GenerateType()

        /// <summary>
        /// Each field sets its own property; fields missing from the instance's type are skipped by
        /// CustomField.Initialize.
        /// </summary>
        public void Initialize(object pmInstance)
        {
            foreach(CustomField pmField in m_pmFields.Values)
            {
                pmField.Initialize(pmInstance);
            }//foreach()

        }//	Initialize()

        /// <summary>
        /// Walks this format's fields and looks only at names that pmOldFormat also has; if any
        /// argument is null, nothing happens. A destination property with no matching old field
        /// keeps the value it already had, such as its default from Initialize.
        /// </summary>
        public void Convert(CustomType pmOldFormat,object pmFrom,object pmTo)
        {
            if (pmOldFormat != null && pmFrom != null && pmTo != null)
            {
                Type pmFromType = pmFrom.GetType();
                Type pmToType = pmTo.GetType();
                CustomField pmOldField = null;

                foreach (CustomField pmField in m_pmFields.Values)
                {
                    string sFieldName = pmField.Name;

                    if (pmOldFormat.m_pmFields.TryGetValue(sFieldName, out pmOldField))
                    {
                        if (pmOldField != null)
                        {
                            //	Enum conversion
                            if (pmField.FieldType.IsEnum && pmOldField.FieldType.IsEnum)
                            {
                                // Enums are matched by member name, not by number. An old value
                                // named "Hills" becomes the new enum's "Hills" wherever that
                                // member sits. A value whose name equals the old default's name,
                                // or a name the new enum lacks, leaves the destination as it was.
                                PropertyInfo pmDestination = pmToType.GetProperty(pmField.Name);
                                PropertyInfo pmSource = pmFromType.GetProperty(pmField.Name);

                                if ((pmDestination != null) && (pmSource != null))
                                {
                                    string sOldValue = pmSource.GetValue(pmFrom, null).ToString();

                                    if (sOldValue != System.Enum.GetName(pmSource.PropertyType, pmOldField.DefaultValue))
                                    {
                                        string[] asNames = System.Enum.GetNames(pmDestination.PropertyType);

                                        for(int i = 0;i < asNames.Length;++i)
                                        {
                                            if(sOldValue == asNames[i])
                                            {
                                                // GetNames and GetValues list the members in the
                                                // same order, so index i picks the value whose name
                                                // matched.
                                                object pmNewValue = System.Enum.GetValues(pmDestination.PropertyType).GetValue(i);

                                                pmDestination.SetValue(pmTo, pmNewValue, null);
                                                break;
                                            }//if()
                                        }//for()
                                    }//if()
                                }//if()
                            }
                            else if (pmOldField.FieldType == pmField.FieldType)
                            {
                                // Non-enum fields are copied only when the old and new types are
                                // exactly the same. A field whose type changed in any other way is
                                // not carried over.
                                PropertyInfo pmSource = pmFromType.GetProperty(pmField.Name);

                                if (pmSource != null)
                                {
                                    object pmValue = pmSource.GetValue(pmFrom, null);
                                    
                                    // Values equal to the old default, null included, are not
                                    // copied.
                                    if(!object.Equals(pmValue, pmOldField.DefaultValue))
                                    {
                                        PropertyInfo pmDestination = pmToType.GetProperty(pmField.Name);

                                        if(pmDestination != null)
                                        {
                                            pmDestination.SetValue(pmTo, pmValue, null);
                                        }//if()
                                    }//if()
                                }//if()
                            }//if()
                           }//if()
                    }//if()
                }
            }//if()
        }//	Convert()
        /// <summary>
        /// Keys always equal the field's Name, because AddField is the only way in apart from
        /// copying.
        /// </summary>
        private Dictionary<string,CustomField> m_pmFields;
        private ModuleBuilder m_pmModule;
        private static uint sm_uiGeneratedTypes = 0;
    };//	class CustomType
}//	namespace WorldBuilderEngine

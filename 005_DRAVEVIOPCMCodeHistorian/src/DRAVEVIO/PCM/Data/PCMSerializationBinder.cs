/*
 * Maps assembly and type names stored in serialized data onto current ones, so a formatter using
 * this binder can load types that were moved or renamed. The rules live in a static list that
 * every binder instance shares, and it must be set through BindingList before BindToType runs. The
 * list can be written to and read from an XML file with SerializationBinding.Serialize and
 * Deserialize. Each rule can also carry type renames as TypeNameBinding entries.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization;

namespace DRAVEVIO.PCM.Data
{
    public class PCMSerializationBinder : System.Runtime.Serialization.SerializationBinder 
    {
        private static List<SerializationBinding> bindingList;
        
        /// <summary>
        /// Rewrites both names rule by rule, then resolves the rewritten pair with Type.GetType,
        /// which gives null when no such type loads.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            //Check if mscorlib: Don't change binding to mscorlib
            if (!assemblyName.Contains("mscorlib"))
            {
                // For assemblies other than mscorlib, a rule whose full assembly information
                // prefixes the name replaces the whole assembly name. The loop then goes on, so
                // later rules see the new name.
                foreach (SerializationBinding sB in bindingList)
                {
                    if (sB.SourceAssemblyInformation != null && assemblyName.StartsWith(sB.SourceAssemblyInformation))
                    {
                        assemblyName = sB.TargetAssemblyInformation;
                    }
                    else if (sB.SourceAssemblyName != null && assemblyName.Contains(sB.SourceAssemblyName))
                    {
                        if (sB.TypeNameBindingList.Count == 0)
                        {
                            assemblyName = assemblyName.Replace(sB.SourceAssemblyName, sB.TargetAssemblyName);
                            typeName = typeName.Replace(sB.SourceAssemblyName, sB.TargetAssemblyName);
                            if (!(sB.SourceAssemblyVersion == null || sB.SourceAssemblyVersion.Equals(string.Empty)))
                            {
                                assemblyName = assemblyName.Replace(sB.SourceAssemblyVersion, sB.TargetAssemblyVersion);
                            }
                            // Leaves the outer rule loop, so no later rule is applied.
                            break;
                        }


                        // Otherwise only the first type rename found in the type name is applied,
                        // and the assembly is renamed without touching its version.
                        foreach (TypeNameBinding tNB in sB.TypeNameBindingList)
                        {
                            if (typeName.Contains(tNB.SourceTypeName))
                            {
                                assemblyName = assemblyName.Replace(sB.SourceAssemblyName, sB.TargetAssemblyName);
                                typeName = typeName.Replace(tNB.SourceTypeName, tNB.TargetTypeName);
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // For mscorlib types such as generic collections, the assembly stays as it is and
                // only assembly names embedded in the type name, as in generic arguments, are
                // rewritten. Here every matching type rename applies, not just the first.
                foreach (SerializationBinding sB in bindingList)
                {
                    if (sB.SourceAssemblyInformation != null && typeName.Contains(sB.SourceAssemblyInformation))
                    {
                        typeName = typeName.Replace(sB.SourceAssemblyInformation, sB.TargetAssemblyInformation);
                    }
                    else if (sB.SourceAssemblyName != null && typeName.Contains(sB.SourceAssemblyName))
                    {
                        foreach (TypeNameBinding tNB in sB.TypeNameBindingList)
                        {
                            if (typeName.Contains(tNB.SourceTypeName))
                            {
                                typeName = typeName.Replace(tNB.SourceTypeName, tNB.TargetTypeName);
                            }
                        }
                        // Done after the type renames, so source type names that include the old
                        // assembly name still match.
                        typeName = typeName.Replace(sB.SourceAssemblyName, sB.TargetAssemblyName);
                    }
                }
            }

            // Joins the pair into an assembly-qualified name of the form "type, assembly".
            return Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
        }


        /// <summary>
        /// Must be assigned before any deserialization, because BindToType iterates it directly.
        /// </summary>
        public static List<SerializationBinding> BindingList
        {
            get { return bindingList; }
            set { bindingList = value; }
        }
    }

    /// <summary>
    /// One rewriting rule read by PCMSerializationBinder; the XmlElement attributes fix the element
    /// names used in the rules file.
    /// </summary>
    [Serializable]
    public class SerializationBinding
    {
        [XmlElement("Description")]
        public string Description;
        [XmlElement("SourceAssemblyInformation")]
        public string SourceAssemblyInformation;
        [XmlElement("TargetAssemblyInformation")]
        public string TargetAssemblyInformation;
        [XmlElement("SourceAssemblyName")]
        public string SourceAssemblyName;
        [XmlElement("SourceAssemblyVersion")]
        public string SourceAssemblyVersion;
        [XmlElement("TargetAssemblyName")]
        public string TargetAssemblyName;
        [XmlElement("TargetAssemblyVersion")]
        public string TargetAssemblyVersion;
        [XmlElement("TypeNameBinding")]
        public List<TypeNameBinding> TypeNameBindingList;

        /// <summary>
        /// Null marks an unset source or target, which BindToType skips. The empty list makes the
        /// rule a whole-assembly rename.
        /// </summary>
        public SerializationBinding()
        {
            Description = string.Empty;
            SourceAssemblyName = null;
            SourceAssemblyVersion = null;
            SourceAssemblyInformation = null;
            TargetAssemblyName = null;
            TargetAssemblyVersion = null;
            TargetAssemblyInformation = null;

            TypeNameBindingList = new List<TypeNameBinding>();
        }

        /// <summary>
        /// Writes the rule list as XML, replacing any existing file at that path.
        /// </summary>
        public static void Serialize(string file, List<SerializationBinding> bindingList)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<SerializationBinding>));
            StreamWriter writer = File.CreateText(@file);
            serializer.Serialize(writer, bindingList);
            writer.Flush();
            writer.Close();
        }

        /// <summary>
        /// Reads a rule list written by Serialize, suitable for assigning to
        /// PCMSerializationBinder.BindingList.
        /// </summary>
        public static List<SerializationBinding> Deserialize(string file)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<SerializationBinding>));
            StreamReader reader = File.OpenText(@file);
            List<SerializationBinding> bindingList = (List<SerializationBinding>)serializer.Deserialize(reader);
            reader.Close();

            return bindingList;
        }
    }

    /// <summary>
    /// A single type rename. Matching uses substring search and replace, so SourceTypeName can be a
    /// namespace or part of a name.
    /// </summary>
    [Serializable]
    public class TypeNameBinding
    {
        [XmlElement("SourceTypeName")]
        public string SourceTypeName;
        [XmlElement("TargetTypeName")]
        public string TargetTypeName;

        public TypeNameBinding()
        {
            SourceTypeName = string.Empty;
            TargetTypeName = string.Empty;
        }

        public TypeNameBinding(string sourceTypeName, string targetTypeName)
        {
            SourceTypeName = sourceTypeName;
            TargetTypeName = targetTypeName;
        }
    }
}

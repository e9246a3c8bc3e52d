using System;
using System.Xml;
using System.Reflection;
using System.Windows.Forms;

namespace ObroTo.Xml
{
    #region CompactXmlElementAttribute
    /// <summary>
    /// Nome dell'elemento associato ad un campo o ad una struttura
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Field |
        AttributeTargets.Class |
        AttributeTargets.Struct |
        AttributeTargets.Enum)]
    public class CompactXmlElementAttribute : Attribute
    {
        private string mName;


        ///	Costruttore
        /// <param name="name">
        /// Nome dell'elemento
        /// </param>
        public CompactXmlElementAttribute(string name)
        {
            mName = name;
        }

        /// <summary>
        /// Get/Set il nome dell'elemento
        /// </summary>
        public string ElementName
        {
            get { return mName; }
            set { mName = value; }
        }
    }
    #endregion

    /// <summary>
    /// Serializes the instance fields of objects, public and private, into XML elements named after
    /// the field or its CompactXmlElementAttribute, and reads them back into an existing instance.
    /// </summary>
    public class StXmlSerializer
    {
        #region Errori
        [Serializable]
        public class NotSerializableException : System.ApplicationException
        {
            public NotSerializableException(string msg) : base(msg) { }
        }
        [Serializable]
        public class SerializableNameNotFoundException : System.ApplicationException
        {
            public SerializableNameNotFoundException(string msg) : base(msg) { }
        }
        #endregion

        #region API
        /// <summary>
        /// Serializza un oggetto (che puo' essere scritto su un file)
        /// </summary>
        /// <param name="pathFile">
        /// Path al file XML
        /// </param>
        /// <param name="objToSerialize">
        /// Oggetto da serializzare
        /// </param>
        public static void SerializeObject(string pathFile, object objToSerialize)
        {
            // A null parent makes SerializeTree create a new document, so OwnerDocument is set and
            // the root element is the document element.
            XmlNode nodRoot = SerializeTree(objToSerialize, null);
            nodRoot.OwnerDocument.Save(pathFile);
        }


        /// <summary>
        /// Serializza un oggetto generando una stringa XML di output
        /// </summary>
        /// <param name="objToSerialize">
        /// Oggetto da serializzare
        /// </param>
        /// <param name="xmlSerialization">
        /// Contenuto XML dell'oggetto serializzato
        /// </param>
        public static void SerializeObject(object objToSerialize, out string xmlSerialization)
        {
            XmlNode nodRoot = SerializeTree(objToSerialize, null);
            // OuterXml of the root gives the root element together with its field elements.
            xmlSerialization = nodRoot.OuterXml;
        }

        /// <summary>
        /// Serializza un oggetto all'interno di un nodo XML
        /// </summary>
        /// <param name="objToSerialize">
        /// Oggetto da serializzare
        /// </param>
        /// <param name="nodeParent">
        /// Nodo XML parent in cui l'oggetto verra' serializzato
        /// </param>
        public static void SerializeObject(object objToSerialize, XmlNode nodeParent)
        {
            SerializeTree(objToSerialize, nodeParent);
        }

        /// <summary>
        /// Deserializza un oggetto dall'interno di un contenuto XML
        /// </summary>
        /// <param name="objToDeserialize">
        /// Oggetto
        /// </param>
        /// <param name="xml">
        /// Contenuto XML
        /// </param>
        /// <returns>
        /// Oggetto deserializzato
        /// </returns>
        public static object DeserializeObject(object objToDeserialize, string xml)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
            // The document element name must match the object's type or element name, otherwise
            // DeserializeTree throws.
            DeserializeTree(ref objToDeserialize, xmlDoc.DocumentElement);
            return objToDeserialize;
        }

        /// <summary>
        /// Deserializza un oggetto dall'interno di un Nodo XML
        /// </summary>
        /// <param name="objToDeserialize">
        /// Oggetto
        /// </param>
        /// <param name="parentNode">
        /// Nodo da cui inizierà la ricerca del nodo corrispondente all'oggetto
        /// </param>
        /// <returns>
        /// Oggetto deserializzato
        /// </returns>
        public static object DeserializeObject(object objToDeserialize, XmlNode parentNode)
        {
            // This also throws NotSerializableException when the type is not marked serializable,
            // even before any node is searched.
            string nodeName = GetObjectRootNodeName(objToDeserialize.GetType());

            XmlNode firstNode = ElneZo.SelectSingleNode(parentNode, nodeName);

            // If no matching node is found the object is returned unchanged.
            if (firstNode != null)
            {
                DeserializeTree(ref objToDeserialize, firstNode);
            }

            return objToDeserialize;
        }

        /// <summary>
        /// Deserializza un oggetto dall'interno di un file XML
        /// </summary>
        /// <param name="pathFile">
        /// Path al file XML
        /// </param>
        /// <param name="objToDeserialize">
        /// Oggetto
        /// </param>
        /// <returns>
        /// Oggetto deserializzato
        /// </returns>
        public static object DeserializeObject(string pathFile, object objToDeserialize)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(pathFile);
            DeserializeTree(ref objToDeserialize, xmlDoc.DocumentElement);
            return objToDeserialize;
        }

        /// <summary>
        /// Calcola il nome del nodo a cui corrisponde un tipo
        /// </summary>
        /// <param name="typeField">
        /// Tipo di cui si vuole calcolare il nome del nodo XML corrispondente
        /// </param>
        /// <returns>
        /// Il nome del nodo corrispondente ad un determinato tipo
        /// </returns>
        private static string GetObjectRootNodeName(Type typeField)
        {
            string nodeName = String.Empty;

            // Only types marked [Serializable] are accepted, for both the root name and any lookup
            // through this method.
            if (!typeField.IsSerializable)
            {
                throw new NotSerializableException(typeField.Name);
            }

            CompactXmlElementAttribute serializableAtt = (CompactXmlElementAttribute)GetTargetInfo(typeField.GetCustomAttributes(typeof(CompactXmlElementAttribute), false));

            nodeName = (serializableAtt != null) ? serializableAtt.ElementName : typeField.Name;

            return nodeName;
        }
        #endregion
        #region Core Methods
        /// <summary>
        /// Metodo ricorsivo che serializza un Oggetto in formato XML
        /// </summary>
        /// <param name="o">
        /// Oggetto da serializzare
        /// </param>
        /// <returns>
        /// Il nodo XML (root) da cui sono presenti tutti i nodi figli corrispondenti agli oggetti serializzati
        /// </returns>        
        private static XmlNode SerializeTree(Object o, XmlNode nodeParent)
        {
            System.Xml.XmlDocument xmlDoc = null;
            System.Type typeObjToSerialize = o.GetType();


            if (nodeParent != null)
            {
                xmlDoc = nodeParent.OwnerDocument;
            }
            else
            {
                xmlDoc = new XmlDocument();
            }

            string rootNodeName = GetObjectRootNodeName(typeObjToSerialize);
            // With a parent, the root node is looked up or created under it through ElneZo;
            // without a parent, a new element is created and appended to the new document.
            XmlNode rootNode = (nodeParent != null) ? (ElneZo.GetNodeRef(nodeParent, rootNodeName)) : xmlDoc.CreateElement(rootNodeName);

            XmlNode nodeOfSerialization;

            if (nodeParent != null)
            {
                nodeOfSerialization = rootNode;
            }
            else
            {
                nodeOfSerialization = xmlDoc.AppendChild(rootNode);
            }

            SerializeNode(o, typeObjToSerialize, nodeOfSerialization, xmlDoc);


            return nodeOfSerialization;
        }

        /// <summary>
        /// True for null values and for objects whose type has no serializable instance fields;
        /// such values, strings for example, are written as text rather than as child elements.
        /// </summary>
        private static bool IsFieldSelfContained(object oValue)
        {
            bool bRet = true;

            if (oValue != null)
            {
                FieldInfo[] subFields = oValue.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField);
                foreach (FieldInfo fi in subFields)
                {
                    if (!fi.IsNotSerialized)
                    {
                        bRet = false;
                        break;
                    }
                }
            }

            return bRet;
        }

        private static void SerializeNode(Object o, Type typeField, XmlNode nodeParent, XmlDocument xmlDoc)
        {
            System.Reflection.FieldInfo[] myFieldInfo;

            myFieldInfo = typeField.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField);

            if (myFieldInfo.Length > 0)
            {
                foreach (FieldInfo fi in myFieldInfo)
                {
                    object valueOfField = fi.GetValue(o);
                    
                    // Null fields are skipped, so no element is written for them and reading
                    // leaves the field as it was.
                    if (valueOfField != null && !fi.IsNotSerialized)
                    {
                        CompactXmlElementAttribute att = (CompactXmlElementAttribute)GetTargetInfo(fi.GetCustomAttributes(typeof(CompactXmlElementAttribute), false));

                        XmlNode nodeOfField = ElneZo.GetNodeRef(nodeParent, (att != null) ? att.ElementName : fi.Name);

                        if (fi.FieldType.IsArray) //La struttura e' un Array
                        {
                            //Poiche' adesso devo serializzare un array, ripulisco l'attuale campo XML
                            nodeOfField.RemoveAll();

                            Array arrVal = (Array)valueOfField;
                            foreach (object arrItm in arrVal)
                            {
                                // Each array element becomes an "item" child, and reading depends
                                // on the order of these children.
                                XmlElement childOfNode = xmlDoc.CreateElement("item");

                                // A null array element has no type and is written as an empty item.
                                if (arrItm == null || arrItm.GetType().IsPrimitive || arrItm.GetType().IsEnum || IsFieldSelfContained(arrItm))
                                {
                                    //Converto il valore
                                    object convVal = System.Convert.ChangeType(arrItm, typeof(string), ElneZo.GlobalXmlCulture);
                                    if (convVal != null)
                                    {
                                        childOfNode.InnerText = convVal.ToString();
                                    }
                                }
                                else
                                {
                                    //Serializzo la struttura
                                    SerializeNode(arrItm, arrItm.GetType(), childOfNode, xmlDoc);
                                }
                                
                                //Aggiungo il nodo figlio al parent
                                nodeOfField.AppendChild(childOfNode);
                            }
                        }
                        else
                        {
                            if (fi.FieldType.IsPrimitive || fi.FieldType.IsEnum || IsFieldSelfContained(valueOfField))
                            {
                                //Converto il valore
                                object convVal = System.Convert.ChangeType(valueOfField, typeof(string), ElneZo.GlobalXmlCulture);
                                if (convVal != null)
                                {
                                    nodeOfField.InnerText = convVal.ToString();
                                }
                            }
                            else
                            {
                                SerializeNode(fi.GetValue(o), fi.FieldType, nodeOfField, xmlDoc);
                            }
                        }

                        //Aggiungo il nodo Xml
                        nodeParent.AppendChild(nodeOfField);
                    }
                }
            }
        }

        /// <summary>
		/// Metodo ricorsivo che deserializza un Oggetto in formato XML
		/// </summary>
		/// <param name="objToDeserialize">
		/// L'oggetto da deserializzare
		/// </param>
		/// <param name="xmlNode">
        /// Il nodo XML da deserializzare
        /// </param>
        private static void DeserializeTree(ref Object objToDeserialize, XmlNode xmlNode)
        {
            string sNodoXml;

            Type typeField = objToDeserialize.GetType();

            //Controllo se l'oggetto possiede un attributo che ne memorizza il corrispondente attributo xml
            CompactXmlElementAttribute att = (CompactXmlElementAttribute)GetTargetInfo(typeField.GetCustomAttributes(typeof(CompactXmlElementAttribute), false));

            if (att != null)
            {
                sNodoXml = att.ElementName;
            }
            else
            {
                sNodoXml = typeField.Name;
            }

            FieldInfo[] fis = null;

            if (typeField.IsArray)
            {
                Array arr = (Array)objToDeserialize;
                // A root array is rebuilt from the node's children; fis stays null in this case.
                objToDeserialize = DeserializeArray(arr, xmlNode);
                return;
            }
            else
            {
                // The root element name must equal the type name or its CompactXmlElementAttribute
                // name.
                if (xmlNode.Name != sNodoXml)
                {
                    throw new SerializableNameNotFoundException(xmlNode.Name);
                }

                //Preparo tutti i campi dell'oggetto da deserializzare
                fis = typeField.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField);
            }

            // Each child node is matched by name against the fields; nodes that match no field are
            // ignored.
            foreach (XmlNode item in xmlNode)
            {
                objToDeserialize = DeserializeNode(objToDeserialize, fis, item);
            }
        }

        private static object DeserializeNode(object objToDeserialize, FieldInfo[] fis, XmlNode xmlNodeParent)
        {
            string sNodoXml;

            foreach (FieldInfo fi in fis)
            {
                if (!fi.IsNotSerialized)
                {
                    //Controllo se posso ricavare dagli attributi un'etichetta XML arbitraria
                    CompactXmlElementAttribute att = (CompactXmlElementAttribute)GetTargetInfo(fi.GetCustomAttributes(typeof(CompactXmlElementAttribute), false));

                    if (att != null)
                    {
                        sNodoXml = att.ElementName;
                    }
                    else
                    {
                        sNodoXml = fi.Name;
                    }

                    // Only the first field whose element name matches the node is handled, then
                    // the loop stops.
                    if (sNodoXml == xmlNodeParent.Name)
                    {
                        //E' un array
                        if (fi.FieldType.IsArray)
                        {
                            Array arr = (Array)fi.GetValue(objToDeserialize);

                            // A null array field is created with the number of child nodes;
                            // DeserializeArray then replaces it with one of the exact length
                            // anyway.
                            if (arr == null)
                            {
                                arr = Array.CreateInstance(fi.FieldType.GetElementType(), xmlNodeParent.ChildNodes.Count);
                            }

                            fi.SetValue(objToDeserialize, DeserializeArray(arr, xmlNodeParent));

                            break;
                        }
                        else if (IsFieldSelfContained(fi.GetValue(objToDeserialize)))
                        {
                            // The node text is assigned only to a field that can hold a string; a null
                            // field of another type is left null.
                            if (fi.FieldType.IsAssignableFrom(typeof(string)))
                            {
                                fi.SetValue(objToDeserialize, xmlNodeParent.InnerText);
                            }
                            break;
                        }
                        else
                        {
                            FieldInfo[] subFields = fi.FieldType.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField);

                            //Controllo se la struttura ha dei campi
                            if (subFields.Length > 0)
                            {
                                //Deserializzo ogni sottocampo
                                foreach (FieldInfo subFi in subFields)
                                {
                                    if ((fi.Attributes & FieldAttributes.NotSerialized) != FieldAttributes.NotSerialized)
                                    {
                                        if (fi.FieldType.IsEnum)
                                        {
                                            object enumObject = typeof(System.Enum).InvokeMember("Parse", BindingFlags.InvokeMethod, null, objToDeserialize, new object[] { fi.FieldType, xmlNodeParent.InnerText });
                                            fi.SetValue(objToDeserialize, enumObject);
                                        }
                                        else if (fi.FieldType.IsPrimitive || IsFieldSelfContained(objToDeserialize))
                                        {
                                            object objValue = System.Convert.ChangeType(xmlNodeParent.InnerText, subFi.FieldType, ElneZo.GlobalXmlCulture);
                                            fi.SetValue(objToDeserialize, objValue);
                                        }
                                        else
                                        {
                                            //Ricavo il corrispondente nodo XML partendo dal campo dell'oggetto currente (subFi.FieldType e non subFi.Name, in quanto quest'ultimo potrebbe riferirsi all'attributo dell'elemento padre)
                                            CompactXmlElementAttribute subFiAtt = (CompactXmlElementAttribute)GetTargetInfo(subFi.GetCustomAttributes(typeof(CompactXmlElementAttribute), false));
                                            XmlNode subNode = ElneZo.SelectSingleNode(xmlNodeParent, (subFiAtt != null) ? subFiAtt.ElementName : subFi.Name);
                                            if (subNode != null)
                                            {
                                                // A struct field's value is a boxed copy, so the
                                                // changed copy must be written back; reference
                                                // fields are changed in place.
                                                if (fi.FieldType.IsValueType)
                                                {
                                                    fi.SetValue(objToDeserialize, DeserializeNode(fi.GetValue(objToDeserialize), subFields, subNode));
                                                }
                                                else
                                                {
                                                    DeserializeNode(fi.GetValue(objToDeserialize), subFields, subNode);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            break;
                        }
                    }
                }
            }

            return objToDeserialize;
        }

        private static Array DeserializeArray(Array objToDeserialize, XmlNode xmlNodeParent)
        {
            if (xmlNodeParent != null && xmlNodeParent.HasChildNodes)
            {
                Type typeArr = objToDeserialize.GetType();
                Type typeArrElement = typeArr.GetElementType();

                //Preparo il convertitore 
                System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(typeArrElement);

                //Preparo l'array con l'esatto quantitativo di celle che andro' a deserializzare
                objToDeserialize = Array.CreateInstance(typeArrElement, xmlNodeParent.ChildNodes.Count);


                for (int i = 0; i < xmlNodeParent.ChildNodes.Count && i < objToDeserialize.Length; i++)
                {
                    //Controllo se l'elemento è nullo
                    object currElem = objToDeserialize.GetValue(i);
                    if (currElem == null)
                    {
                        if (typeArrElement == typeof(string))
                        {
                            objToDeserialize.SetValue(string.Empty, i);
                        }
                        else
                        {
                            // Non-string elements need a type with a parameterless constructor or
                            // a value type; otherwise CreateInstance throws.
                            objToDeserialize.SetValue(Activator.CreateInstance(typeArrElement), i);
                        }
                    }

                    XmlNode xmlNodeWithValue = xmlNodeParent.ChildNodes[i];
                    
                    currElem = objToDeserialize.GetValue(i);

                    if (typeArrElement.IsPrimitive || typeArrElement.IsEnum || IsFieldSelfContained(currElem))
                    {
                        // Primitive and self-contained elements are converted from the node text
                        // with the element type's TypeConverter.
                        if (converter != null)
                        {
                            currElem = converter.ConvertFrom(null, ElneZo.GlobalXmlCulture, xmlNodeWithValue.InnerText);
                        }
                    }
                    else
                    {
                        FieldInfo[] fis = typeArrElement.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField);

                        //Controllo se la struttura ha dei campi
                        if (fis.Length > 0)
                        {
                            //Deserializzo ogni sottocampo
                            foreach (FieldInfo fi in fis)
                            {
                                if ((fi.Attributes & FieldAttributes.NotSerialized) != FieldAttributes.NotSerialized)
                                {
                                    //Ricavo il corrispondente nodo XML partendo dal campo dell'oggetto currente (typeArrElement e non fi.Name, in quanto quest'ultimo potrebbe riferirsi all'attributo dell'elemento padre)
                                    CompactXmlElementAttribute fiAtt = (CompactXmlElementAttribute)GetTargetInfo(fi.GetCustomAttributes(typeof(CompactXmlElementAttribute), false));
                                    XmlNode subNode = ElneZo.SelectSingleNode(xmlNodeWithValue, (fiAtt != null) ? fiAtt.ElementName : fi.Name);
                                    if (subNode != null)
                                    {
                                        if (fi.FieldType.IsArray)
                                        {
                                            Array arr = (Array)fi.GetValue(currElem);

                                            if (arr == null)
                                            {
                                                // Sized from the outer node's child count, but
                                                // DeserializeArray resizes it to the inner node's
                                                // count.
                                                arr = Array.CreateInstance(fi.FieldType.GetElementType(), xmlNodeParent.ChildNodes.Count);
                                            }
                                            fi.SetValue(currElem, DeserializeArray(arr, subNode));
                                        }
                                        else if (fi.FieldType.IsEnum)
                                        {
                                            object enumObject = typeof(System.Enum).InvokeMember("Parse", BindingFlags.InvokeMethod, null, currElem, new object[] { fi.FieldType, subNode.InnerText });
                                            fi.SetValue(currElem, enumObject);
                                        }
                                        else if (fi.FieldType.IsPrimitive || IsFieldSelfContained(fi.GetValue(currElem)))
                                        {
                                            //Leggo il valore dal nodo e lo converto nel formato adeguato
                                            object objValue = System.Convert.ChangeType(subNode.InnerText, fi.FieldType, ElneZo.GlobalXmlCulture);
                                            //Salvo il valore convertito nel campo dell'oggetto
                                            fi.SetValue(currElem, objValue);
                                        }
                                        else if (fi.FieldType.IsValueType)
                                        {
                                            //Utilizzo queste istruzioni in quanto gli oggetti struct non devono necessariamente essere "instanziati" prima di leggere e scrivere i loro campi
                                            fi.SetValue(currElem, fi.GetValue(DeserializeNode(currElem, fis, subNode)));
                                        }
                                        else
                                        {
                                            DeserializeNode(currElem, fis, subNode);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The element is written back because for value types currElem is a boxed
                    // copy.
                    objToDeserialize.SetValue(currElem, i);
                }
            }

            return objToDeserialize;
        }


        /// <summary>
        /// Returns only the first attribute found, or null when there are none.
        /// </summary>
        private static object GetTargetInfo(object[] attrItems)
        {
            if (attrItems.Length > 0)
            {
                return attrItems[0];
            }

            return null;
        }

        #endregion
    }
}

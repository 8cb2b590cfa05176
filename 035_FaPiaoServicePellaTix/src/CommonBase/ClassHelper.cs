/*
 * Copies and converts objects, either through a binary serialization round trip or through a
 * reflection copy that fills a target's public fields and writable properties from same-named
 * members of a source. The public methods choose the path: ClassConvert always uses reflection,
 * while both Clone methods serialize when the relevant type is marked serializable. The reflection
 * copy goes one level deep into ICloneable values, lists and dictionaries, and passes any value
 * whose runtime type differs from the member's declared type to TypeChange. All helpers are static
 * and share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;

namespace FaPiaoService.PellaTix.CommonBase
{
    /// <summary>
    /// 用于转换、克隆对象
    /// </summary>
    [Serializable]
    public abstract class ClassHelper : ICloneable
    {
        #region 克隆

        /// <summary>
        /// 通过反射类型转换
        /// </summary>
        private static object TypeChange(object value, Type type)
        {
            // A null value becomes a fresh instance when the target is generic, such as an empty
            // List<int>, and null for other types.
            if (value == null)
            {
                if (type.IsGenericType)
                {
                    return Activator.CreateInstance(type);
                }
                return null;
            }
            else if (type == value.GetType())
            {
                return value;
            }
            else if (type.IsEnum)
            {
                // Strings go through Enum.Parse by member name, and numbers go through
                // Enum.ToObject, so 2 gives whichever member has the value 2.
                if (value is string)
                {
                    return Enum.Parse(type, value as string);
                }
                else
                {
                    return Enum.ToObject(type, value);
                }
            }
            else if (!type.IsInterface && type.IsGenericType)
            {
                // Non-interface generic types are treated as wrappers of their first type
                // argument: a long 5 aimed at int? is first converted to an int 5 and then passed
                // to a one-argument constructor, and a type without such a constructor throws.
                Type innerType = type.GetGenericArguments()[0];
                object innerValue = TypeChange(value, innerType);
                return Activator.CreateInstance(type, new object[] { innerValue });
            }
            else if (value is string && type == typeof(Guid)) return new Guid(value as string);
            else if (value is string && type == typeof(Version)) return new Version(value as string);
            else if (!(value is IConvertible)) return value;
            else return Convert.ChangeType(value, type);
        }

        /// <summary>
        /// 通过反射克隆数据
        /// </summary>
        private static object CloneByReflection(object inModel, Type outType = null, Dictionary<string, string> transDic = null, List<string> exceptList = null)
        {
            // With no target type given, the copy has the source's own runtime type.
            if (outType == null && inModel != null)
            {
                outType = inModel.GetType();
            }
            if (object.ReferenceEquals(inModel, null))
            {
                return null;
            }
            // The target type needs a public parameterless constructor.
            object result = Activator.CreateInstance(outType);

            foreach (MemberInfo member in result.GetType().GetMembers().Where(o => o is FieldInfo || o is PropertyInfo))
            {
                if (exceptList != null && exceptList.Contains(member.Name))
                {
                    continue;
                }
                // Constants, read-only properties and indexers cannot be assigned, so they are
                // skipped.
                if ((member is FieldInfo && (member as FieldInfo).IsLiteral) || (member is PropertyInfo && (!(member as PropertyInfo).CanWrite || (member as PropertyInfo).GetIndexParameters().Length > 0)))
                {
                    continue;
                }
                // transDic maps a target member name to a source member name, so
                // {"Total":"Amount"} fills Total from Amount; exceptList is matched against target
                // names.
                string name = (transDic != null && transDic.ContainsKey(member.Name)) ? transDic[member.Name] : member.Name;
                Type type;
                object value;
                if (member is FieldInfo)
                {
                    type = (member as FieldInfo).FieldType;
                    // A field is filled from a source field first and a property second; a target
                    // member with no public match keeps its default value.
                    var inFieldInfo = inModel.GetType().GetField(name);
                    if (inFieldInfo != null)
                    {
                        value = inFieldInfo.GetValue(inModel);
                    }
                    else
                    {
                        var inPropertyInfo = inModel.GetType().GetProperty(name);
                        if (inPropertyInfo != null)
                        {
                            value = inPropertyInfo.GetValue(inModel, null);
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
                else if (member is PropertyInfo)
                {
                    type = (member as PropertyInfo).PropertyType;
                    var inPropertyInfo = inModel.GetType().GetProperty(name);
                    if (inPropertyInfo != null)
                    {
                        value = inPropertyInfo.GetValue(inModel, null);
                    }
                    else
                    {
                        var inFieldInfo = inModel.GetType().GetField(name);
                        if (inFieldInfo != null)
                        {
                            value = inFieldInfo.GetValue(inModel);
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
                else
                {
                    continue;
                }
                object outValue;
                // The interface test uses the declared member type. Arrays implement ICloneable
                // and so take this branch rather than the IList branch, and strings return
                // themselves from Clone.
                if (type.GetInterface("ICloneable", true) != null && value != null)//继承自ICloneable
                {
                    outValue = ((ICloneable)value).Clone();
                }
                else if (type.GetInterface("IList", true) != null && value != null)//继承自IList
                {
                    // The new list comes from the declared type's parameterless constructor. Items
                    // are cloned when they are ICloneable; otherwise the copy shares them with the
                    // source.
                    outValue = Activator.CreateInstance(type);
                    foreach (object item in (IList)value)
                    {
                        if (item != null && item.GetType().GetInterface("ICloneable", true) != null)
                        {
                            ((IList)outValue).Add(((ICloneable)item).Clone());
                        }
                        else
                        {
                            ((IList)outValue).Add(item);
                        }
                    }
                }
                else if (type.GetInterface("IDictionary", true) != null && value != null)//继承自IDictionary
                {
                    // Cloned values are set through the indexer, while other entries use Add.
                    outValue = Activator.CreateInstance(type);
                    foreach (DictionaryEntry kv in (IDictionary)value)
                    {
                        if (kv.Value != null && kv.Value.GetType().GetInterface("ICloneable", true) != null)
                        {
                            ((IDictionary)outValue)[kv.Key] = ((ICloneable)kv.Value).Clone();
                        }
                        else
                        {
                            ((IDictionary)outValue).Add(kv.Key, kv.Value);
                        }
                    }
                }
                else
                {
                    outValue = value;
                }
                // A value whose runtime type differs from the declared type, such as an int source
                // feeding a long target, is converted. If the conversion throws, the member is
                // skipped without an error.
                if (outValue != null && type != outValue.GetType())
                {
                    try
                    {
                        outValue = TypeChange(outValue, type);
                    }
                    catch
                    {
                        continue;
                    }
                }
                if (member is FieldInfo)
                {
                    (member as FieldInfo).SetValue(result, outValue);
                }
                else if (member is PropertyInfo)
                {
                    (member as PropertyInfo).SetValue(result, outValue, null);
                }
            }
            return result;
        }

        /// <summary>
        /// 通过系列化克隆数据
        /// </summary>
        private static object CloneBySerialize(object inModel)
        {
            if (object.ReferenceEquals(inModel, null))
            {
                return null;
            }
            // Every object reachable from inModel must be serializable, and the result shares no
            // references with the source.
            using (Stream ms = new MemoryStream())
            {
                System.Runtime.Serialization.IFormatter bnFormatter = new BinaryFormatter();
                bnFormatter.Serialize(ms, inModel);
                ms.Seek(0, SeekOrigin.Begin);
                return bnFormatter.Deserialize(ms);
            }
        }

        #endregion

        #region 对外提供的方法

        /// <summary>
        /// 类型转换
        /// </summary>
        public static TOut TypeChange<TIn, TOut>(TIn value)
        {
            // Passes the value to the non-generic converter and casts the result; a
            // non-IConvertible value that was returned unchanged makes this cast throw.
            return (TOut)TypeChange(value, typeof(TOut));
        }

        /// <summary>
        /// 类型转换
        /// </summary>
        public static TOut ClassConvert<TIn, TOut>(TIn inModel, Dictionary<string, string> transDic = null, List<string> exceptList = null)
        {
            // Builds a new TOut and fills it member by member from inModel, using transDic to
            // rename members and exceptList to skip them.
            return (TOut)CloneByReflection(inModel, typeof(TOut), transDic, exceptList);
        }

        /// <summary>
        /// 克隆数据
        /// </summary>
        public static T Clone<T>(T source)
        {
            // The path is decided by the static type T, not by the object's runtime type, so a
            // serializable T whose members cannot be serialized still takes the serialization
            // path.
            if (typeof(T).IsSerializable)
            {
                return (T)CloneBySerialize(source);
            }
            else
            {
                return (T)CloneByReflection(source);
            }
        }
        public Object Clone()
        {
            // SerializableAttribute is not inherited, so a derived class takes the serialization
            // path only if it carries the attribute itself.
            if (this.GetType().IsSerializable)
            {
                return CloneBySerialize(this);
            }
            else
            {
                return CloneByReflection(this);
            }
        }

        #endregion
    }
}

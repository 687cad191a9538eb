/*
 * Loads a class library from a file path, finds a factory class in it and returns a new instance
 * of it as CloudClassFactoryInterface. GetCloudClassFactory loads the assembly and first looks for
 * a type with the full name CloudCore.CloudClassFactory. If there is none, it takes the first
 * concrete class that implements an interface named CloudClassFactoryInterface, then creates it
 * through its public parameterless constructor. The chosen type is cached per path in a static
 * dictionary, so later calls skip loading and searching and only build a new instance. Load,
 * search and construction failures are written to the console and rethrown as CloudException, each
 * with its own error code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace CloudCore
{
    /// <summary>
    /// 云工厂类
    /// </summary>
    public class CloudFactory
    {
        // 动态库类型缓存
        private static Dictionary<string, Type> _loadClassFactoryTypeList = new Dictionary<string, Type>();

        /// <summary>
        /// 获取云工厂类
        /// </summary>
        /// <param name="dllPathV">动态库路径</param>
        /// <returns>云工厂类</returns>
        public static CloudClassFactoryInterface GetCloudClassFactory(string dllPathV)
        {
            // The cache is keyed by the exact path string with the default case-sensitive
            // comparer, so the same file reached through a differently written path is loaded and
            // searched again.
            if (_loadClassFactoryTypeList.ContainsKey(dllPathV))
            {
                // A cache hit still builds a fresh instance on every call, so callers never share
                // a factory object.
                return GetTypeInstance(_loadClassFactoryTypeList[dllPathV]);
            }

            Assembly dllFile = null;
            try
            {
                dllFile = Assembly.LoadFile(dllPathV); // 加载动态库文件
            }
            catch (FileNotFoundException e)
            {
                // A missing file gets its own error code. Every other load failure, such as a bad
                // image or a relative path rejected by LoadFile, falls through to the generic load
                // error below.
                throw new CloudException(CloudException.CloudErrorCode.CLOUD_DLL_FILENOTFOUND, e.Message, e);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw new CloudException(CloudException.CloudErrorCode.CLOUD_DLL_LOADERROR, e.Message, e);
            }

            if (dllFile == null) // 判断文件是否为空
            {
                return null;
            }

            // 获取自定义的工厂类型
            Type workType = GetPointCloudClassFactoryType(dllFile);
            // 获取本库的工厂类型
            if (workType == null)
            {
                // The fallback search runs only when the assembly has no type named
                // CloudCore.CloudClassFactory.
                workType = GetCloudClassFactoryType(dllFile);
            }

            // A null type, or a type without a public parameterless constructor, yields null.
            // Neither case is cached, so the next call loads and searches again.
            CloudClassFactoryInterface cloudFactory = GetTypeInstance(workType);
            if (cloudFactory != null) // 标记动态库类已经被加载
            {
                _loadClassFactoryTypeList.Add(dllPathV, workType);
            }

            return cloudFactory;
        }

        /// <summary>
        /// 获取中间层工厂类型
        /// </summary>
        /// <param name="assemblyV">DLL库对象</param>
        /// <returns>工厂类型</returns>
        private static Type GetCloudClassFactoryType(Assembly assemblyV)
        {
            if (assemblyV == null)
            {
                return null;
            }

            Type workType = null;
            try
            {
                // 获取所有定义类型
                Type[] realTypes = assemblyV.GetTypes();
                foreach (Type aType in realTypes)
                {
                    // Only concrete classes are considered, because the result must be
                    // constructible.
                    if (aType.IsClass && !aType.IsAbstract) // 判断是否为的类而且不是抽象类
                    {
                        // The interface is matched by name, and the first match in GetTypes order
                        // wins, so an assembly with several implementations always yields the
                        // earliest one.
                        Type type = aType.GetInterface("CloudClassFactoryInterface");
                        if (type != null)
                        {
                            workType = aType;
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw new CloudException(CloudException.CloudErrorCode.CLOUD_DLL_INTERFACE_ERROR, e.Message, e);
            }

            return workType;
        }

        /// <summary>
        /// 获取自定义的中间层工厂类型
        /// </summary>
        /// <param name="assemblyV">DLL库对象</param>
        /// <returns>工厂类型</returns>
        private static Type GetPointCloudClassFactoryType(Assembly assemblyV)
        {
            Type workType = null;

            try
            {
                // Assembly.GetType returns null rather than throwing when the name is absent,
                // which lets the caller fall back to the interface search.
                workType = assemblyV.GetType("CloudCore.CloudClassFactory");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw new CloudException(CloudException.CloudErrorCode.CLOUD_DLL_INTERFACE_ERROR, e.Message, e);
            }

            return workType;
        }

        /// <summary>
        /// 获取对象实例
        /// </summary>
        /// <param name="typeV">类型</param>
        /// <returns>类实例</returns>
        private static CloudClassFactoryInterface GetTypeInstance(Type typeV)
        {
            if (typeV == null)
            {
                return null;
            }

            CloudClassFactoryInterface cloudFactory = null;
            try
            {
                // An empty type array selects the public parameterless instance constructor; a
                // type without one returns null instead of throwing.
                ConstructorInfo cf = typeV.GetConstructor(new Type[] { });
                if (cf != null)
                {
                    // The cast throws InvalidCastException when a type found by its full name does
                    // not implement the interface; it is wrapped as a load error, like constructor
                    // exceptions.
                    cloudFactory = (CloudClassFactoryInterface)cf.Invoke(new object[] { });
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw new CloudException(CloudException.CloudErrorCode.CLOUD_DLL_LOADERROR, e.Message, e);
            }

            return cloudFactory;
        }
    }
}

using System;
using System.Collections.Generic;

public static class ReflectionUtil
{
    // One new instance of every concrete class deriving from T (with a parameterless constructor) in
    // T's assembly; baseType is T.
    public static List<T> AllImplementationsOf<T>(out Type baseType)
    {
        baseType = typeof(T);
        List<T> instances = new List<T>();
        foreach (Type type in baseType.Assembly.GetTypes())
        {
            if (type.IsAbstract || type.IsGenericTypeDefinition || !baseType.IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
            {
                continue;
            }
            instances.Add((T)Activator.CreateInstance(type));
        }
        return instances;
    }
}

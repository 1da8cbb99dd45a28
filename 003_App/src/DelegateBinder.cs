using System; 
using System.Reflection.Emit; 
using System.Reflection; 

namespace App
{
    /// <summary>
    /// Fills static delegate fields of a type from metadata tokens resolved in this assembly's
    /// first module.
    /// </summary>
    class DelegateBinder
    {
        private readonly static ModuleHandle moduleHandleField;

        static DelegateBinder() 
        {
            // moduleHandleField is set only when MulticastDelegateHandle resolves; otherwise it
            // keeps its default value.
            if (Type.GetTypeFromHandle(MulticastDelegateHandle.GetTypeHandle()) != null) 
            { 
                moduleHandleField = Assembly.GetExecutingAssembly().GetModules()[0].ModuleHandle; 
            } 
        }

        public static void BindStaticFieldDelegates(int typeToken, int methodToken, int declaringTypeToken) 
        {
            Type type;
            MethodInfo methodInfo;
            try
            {
                ModuleHandle moduleHandle = moduleHandleField;
                type = Type.GetTypeFromHandle(moduleHandle.ResolveTypeHandle(typeToken));
                // For 16777215 the method is resolved without a declaring type; otherwise the
                // declaring type is passed, which GetMethodFromHandle needs for methods on generic
                // types.
                if (declaringTypeToken == 16777215)
                {
                    ModuleHandle _moduleHandle = moduleHandleField;
                    methodInfo = (MethodInfo)MethodBase.GetMethodFromHandle(_moduleHandle.ResolveMethodHandle(methodToken));
                }
                else
                {
                    ModuleHandle _moduleHandle = moduleHandleField;
                    methodInfo = (MethodInfo)MethodBase.GetMethodFromHandle(_moduleHandle.ResolveMethodHandle(methodToken), moduleHandleField.ResolveTypeHandle(declaringTypeToken));
                }
            }
            catch (Exception)
            {
                throw;
            }
            // Every static non-public field of the resolved type gets a delegate to the same
            // method.
            FieldInfo[] allFields = type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetField);
            foreach (FieldInfo fieldInfo in allFields)
            {
                try
                {
                    Delegate @delegate;
                    // A static method binds directly to the field's delegate type.
                    if (methodInfo.IsStatic)
                    {
                        @delegate = Delegate.CreateDelegate(fieldInfo.FieldType, methodInfo);
                    }
                    else
                    {
                        // An instance method is wrapped so the receiver becomes the first
                        // argument; (int, string) gives num 3 and parameters [object, int,
                        // string].
                        ParameterInfo[] parameters = methodInfo.GetParameters();
                        int num = parameters.Length + 1;
                        Type[] array2 = new Type[num];
                        // A value-type receiver is passed by reference so the call acts on the
                        // caller's storage, not a copy.
                        if (methodInfo.DeclaringType.IsValueType)
                        {
                            array2[0] = methodInfo.DeclaringType.MakeByRefType();
                        }
                        else
                        {
                            array2[0] = Type.GetTypeFromHandle(ObjectTypeHandle.GetTypeHandle());
                        }
                        for (int k = 1; k < num; k++)
                        {
                            array2[k] = parameters[k - 1].ParameterType;
                        }
                        // Owning the method by the resolved type and skipping visibility lets the
                        // emitted call reach non-public members.
                        DynamicMethod dynamicMethod = new DynamicMethod(string.Empty, methodInfo.ReturnType, array2, type, true);
                        ILGenerator ilgenerator = dynamicMethod.GetILGenerator();
                        // The first four arguments use the short Ldarg forms, and any later ones
                        // use Ldarg_S.
                        ilgenerator.Emit(OpCodes.Ldarg_0);
                        if (num > 1)
                        {
                            ilgenerator.Emit(OpCodes.Ldarg_1);
                        }
                        if (num > 2)
                        {
                            ilgenerator.Emit(OpCodes.Ldarg_2);
                        }
                        if (num > 3)
                        {
                            ilgenerator.Emit(OpCodes.Ldarg_3);
                        }
                        if (num > 4)
                        {
                            for (int l = 4; l < num; l++)
                            {
                                ilgenerator.Emit(OpCodes.Ldarg_S, (byte)l);
                            }
                        }
                        ilgenerator.Emit(fieldInfo.IsFamilyOrAssembly ? OpCodes.Callvirt : OpCodes.Call, methodInfo);
                        ilgenerator.Emit(OpCodes.Ret);
                        @delegate = dynamicMethod.CreateDelegate(fieldInfo.FieldType);
                    }
                    // The target is null because the fields are static.
                    fieldInfo.SetValue(null, @delegate);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}

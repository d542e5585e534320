/*
 * Describes where to fetch a value at run time: a component on a target GameObject, named by its
 * type name, and a member of that component. GetParameter reads a public property through
 * reflection. When IsMethod is set, it instead binds the named method to that component as a
 * delegate of the type chosen by DelegateType. With no target object, the ParameterName string
 * itself is the result.
 */
using UnityEngine;

namespace Solitaire
{
    [System.Serializable]
    public class Parameter
    {
        #region Serialize Variables
        [SerializeField]
        private GameObject targetObject;

        [Space]
        [SerializeField]
        private string componentName;

        [SerializeField]
        private string parameterName;

        [Space]
        [SerializeField]
        private bool isMethod;

        [SerializeField]
        private DelegatesTypes delegateType;
        #endregion

        #region Properties
        public GameObject TargetObject
        {
            get
            {
                return targetObject;
            }

            set
            {
                targetObject = value;
            }
        }

        public string ComponentName
        {
            get
            {
                return componentName;
            }

            set
            {
                componentName = value;
            }
        }

        public string ParameterName
        {
            get
            {
                return parameterName;
            }

            set
            {
                parameterName = value;
            }
        }

        public bool IsMethod
        {
            get
            {
                return isMethod;
            }

            set
            {
                isMethod = value;
            }
        }

        public DelegatesTypes DelegateType
        {
            get
            {
                return delegateType;
            }

            set
            {
                delegateType = value;
            }
        }
        #endregion

        public object GetParameter()
        {
            if (TargetObject != null)
            {
                if (!IsMethod)
                {
                    // GetComponent is called twice with the same type name, once for the type to
                    // reflect on and once as the instance to read from. If the component or a
                    // public property of that name is missing, the lookup yields null and the call
                    // throws.
                    return TargetObject.GetComponent(this.ComponentName).GetType().GetProperty(this.ParameterName).GetValue(TargetObject.GetComponent(this.ComponentName));
                }
                else
                {
                    // VoidDelegate is the default for any DelegateType value the switch does not
                    // list.
                    System.Type tempDelegateType = typeof(VoidDelegate);

                    switch (DelegateType)
                    {
                        case DelegatesTypes.Void:
                            tempDelegateType = typeof(VoidDelegate);
                            break;
                        case DelegatesTypes.Bool:
                            tempDelegateType = typeof(BoolDelegate);
                            break;
                        case DelegatesTypes.Int:
                            tempDelegateType = typeof(IntDelegate);
                            break;
                        case DelegatesTypes.String:
                            tempDelegateType = typeof(StringDelegate);
                            break;
                        case DelegatesTypes.Float:
                            tempDelegateType = typeof(FloatDelegate);
                            break;
                        case DelegatesTypes.Double:
                            tempDelegateType = typeof(DoubleDelegate);
                            break;
                        case DelegatesTypes.Object:
                            tempDelegateType = typeof(ObjectDelegate);
                            break;
                    }

                    // The returned delegate is bound to the component instance. CreateDelegate
                    // throws if the method's signature does not match the chosen delegate type,
                    // and GetMethod throws when the name is overloaded.
                    return TargetObject.GetComponent(this.ComponentName).GetType().GetMethod(this.ParameterName).CreateDelegate(tempDelegateType, TargetObject.GetComponent(this.ComponentName));
                }
            }

            return ParameterName;
        }
    }
}

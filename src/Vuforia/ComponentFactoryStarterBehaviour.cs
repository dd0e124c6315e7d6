/*
 * In Awake, uses reflection to find every instance method declared directly on this component's
 * runtime type that is marked FactorySetter, and calls each one as a parameterless delegate. The
 * only such method here installs a new VuforiaBehaviourComponentFactory as
 * BehaviourComponentFactory.Instance, which has to happen before Vuforia components on the same
 * GameObject wake.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This MonoBehaviour is used to set a BehaviourComponentFactory to Vuforia before the
    /// Awake() of any ancestor of MonoBehaviour on the dame GameObject gets called.
    /// Otherwise, Vuforia’s extended tracking would not initialize in certain cases.
    /// </summary>
    public class ComponentFactoryStarterBehaviour : MonoBehaviour
    {
        #region MONOBEHAVIOUR_METHODS

        void Awake()
        {
            /// Invoke every method on this MonoBehaviour that has the FactorySetterAttribute, because we know,
            /// that their class is instantiated at the right point in the component stack.
            List<System.Reflection.MethodInfo> setterMethods = GetType().GetMethods(System.Reflection.BindingFlags.NonPublic
                                                                      | System.Reflection.BindingFlags.Instance
                                                                      | System.Reflection.BindingFlags.DeclaredOnly).ToList();
            setterMethods.AddRange(GetType().GetMethods(System.Reflection.BindingFlags.Public
                                                        | System.Reflection.BindingFlags.Instance
                                                        | System.Reflection.BindingFlags.DeclaredOnly));

            foreach (var setterMethod in setterMethods)
            {
                // A method carrying the attribute more than once would be called once per copy.
                foreach (object attribute in setterMethod.GetCustomAttributes(true))
                {
                    if (attribute is FactorySetter)
                    {
                        // Binding to System.Action requires the marked method to take no
                        // parameters and return void.
                        System.Action setterMethodDelegate = System.Delegate.CreateDelegate(
                            typeof(System.Action), this, setterMethod) as System.Action;

                        if (setterMethodDelegate != null)
                        {
                            setterMethodDelegate();
                        }
                    }
                }
            }
        }

        #endregion //MONOBEHAVIOUR_METHODS


        #region PRIVATE_METHODS

        /// <summary>
        /// This method sets the BehaviourComponentFactory instance in Vuforia.
        /// </summary>
        [FactorySetter]
        private void SetBehaviourComponentFactory()
        {
            Debug.Log("Setting BehaviourComponentFactory");
            // Replaces any factory that was set before.
            BehaviourComponentFactory.Instance = new VuforiaBehaviourComponentFactory();
        }
        #endregion //PRIVATE_METHODS
    }
}

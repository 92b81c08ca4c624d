using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DependencyInjector : MonoBehaviour 
{
    private IEnumerable<FieldInfo> injectableFields;

    private void ConfigDependencies()
    {
        //Config Singleton Instances
        this.LinkInstance<IIdentifiedRepository>(new ResourcesIdentifiedRepository());
        this.LinkInstance<IActionChecker>(new RuntimeActionChecker());
        this.LinkInstance<IGemValueCalculator>(new BasicGemValueCalculator());
        this.LinkInstance<IAdProvider>(new OmniVirtAdProvider(1347));
    }

    /// <summary>
    /// Links scene components whose types carry SceneInjectable first, then the fixed services, so
    /// the fixed services win on type clashes.
    /// </summary>
    private void Awake()
    {
        Type[] loadedTypes = Assembly.GetExecutingAssembly().GetTypes();
        //Get all the injectable types
        IEnumerable<Type> injectableTypes = loadedTypes.Where(t => t.GetCustomAttribute<SceneInjectable>() != null);
        //Get all the components in the scene
        Component[] sceneComponents = FindObjectsOfType<Component>();

        //Multiplex the injectable types with the present components in the scene
        foreach (Type injectable in injectableTypes)
        {
            //And pick the first matches
            Component sceneComponent = sceneComponents.FirstOrDefault(c => injectable.IsAssignableFrom(c.GetType()));   

            if(sceneComponent == null)
                continue;

            //We can now link the instances.
            LinkInstance(injectable, sceneComponent);
        }

        //Configure the default singleton links
        ConfigDependencies();

        //Find all the fields that are meant to be injected.
        this.injectableFields = loadedTypes.SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)).Where(t => t.GetCustomAttribute<Inject>() != null);

        //Will inject the fields of the next present scene.
        SceneManager.sceneLoaded += (s, m) => this.InjectFields();
    }

    /// <summary>
    /// Every component whose type declares the field gets the shared instance; a missing link
    /// writes null and logs a warning.
    /// </summary>
    private void InjectFields()
    {
        //Get all the components in the scene
        IEnumerable<Component> sceneComponents = FindObjectsOfType<Component>();

        foreach (FieldInfo field in this.injectableFields)
        {
            //Get all the components in the scene that reside in the declaring type
            IEnumerable<Component> injecteeComponents = sceneComponents.Where(c => field.DeclaringType.IsAssignableFrom(c.GetType()));

            foreach (Component injecteeComponent in injecteeComponents)
            {
                //And then inject the dependency!
                field.SetValue(injecteeComponent, GetInstance(field.FieldType));
            }
        }
    }

    private object GetInstance(Type type)
    {
        if(refMap.ContainsKey(type))
        {
            return refMap[type];
        }
        else
        {
            Debug.LogWarningFormat("There is no component of type {0}", type.Name);
            return null;
        }
    }

    #region RefMap

    /// <summary>
    /// Stores a reference to the scene singleton instances
    /// </summary>
    private static Dictionary<Type, object> refMap = new Dictionary<Type, object>();

    /// <summary>
    /// Generic shorthand for the LinkInstance(Type, object) method
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="instance"></param>
    private void LinkInstance<T>(object instance)
    {
        this.LinkInstance(typeof(T), instance);
    }

    /// <summary>
    /// Link a type to an instance
    /// </summary>
    /// <param name="type"></param>
    /// <param name="instance"></param>
    private void LinkInstance(Type type, object instance)
    {
        // Relinking a type replaces the earlier instance.
        refMap[type] = instance;
    }

    #endregion
}

/*
 * Keeps a table from each EVENT value to a list of delegates stored as object, so code can
 * register, remove and fire listeners with zero to three arguments or a return value. Every method
 * reads and writes the dictionary of Managers.Instance.m_EventManager rather than this object's
 * own field, so all callers share that one table. Registration creates an event's list on first
 * use. Triggering casts each stored delegate back to the signature of the trigger call, so every
 * listener under one EVENT must share the signature used to fire it.
 */
using System;
using System.Collections.Generic;

public class EventManager : IEventManager
{
    /// <summary>
    /// Values are typed as object so delegates of different shapes fit one dictionary. The key
    /// alone does not record which shape was registered.
    /// </summary>
    public Dictionary<EVENT, List<object>> EventDictionary;

    public EventManager()
    {
        // The field has no initializer, so this check is always true and each new instance starts
        // with an empty table.
        if (EventDictionary == null)
        {
            EventDictionary = new Dictionary<EVENT, List<object>>();
        }
    }
    
    public void AddListener(EVENT eventType, Action listener)
    {
        // Adding the same delegate twice stores it twice, and it then runs twice per trigger.
        if (!Managers.Instance.m_EventManager.EventDictionary.ContainsKey(eventType))
        {
            Managers.Instance.m_EventManager.EventDictionary.Add(eventType, new List<object>());
        }

        Managers.Instance.m_EventManager.EventDictionary[eventType].Add(listener);
    }

    /// <summary>
    /// The generic overloads repeat this pattern. Their type parameters only fix the delegate type,
    /// which must match the later trigger call exactly.
    /// </summary>
    public void AddListener<T>(EVENT eventType, Action<T> listener)
    {
        if (!Managers.Instance.m_EventManager.EventDictionary.ContainsKey(eventType))
        {
            Managers.Instance.m_EventManager.EventDictionary.Add(eventType, new List<object>());
        }

        Managers.Instance.m_EventManager.EventDictionary[eventType].Add(listener);
    }
    
    public void AddListener<T1, T2>(EVENT eventType, Action<T1, T2> listener)
    {
        if (!Managers.Instance.m_EventManager.EventDictionary.ContainsKey(eventType))
        {
            Managers.Instance.m_EventManager.EventDictionary.Add(eventType, new List<object>());
        }

        Managers.Instance.m_EventManager.EventDictionary[eventType].Add(listener);
    }

    public void AddListener<T1, T2, T3>(EVENT eventType, Action<T1, T2, T3> listener)
    {
        if (!Managers.Instance.m_EventManager.EventDictionary.ContainsKey(eventType))
        {
            Managers.Instance.m_EventManager.EventDictionary.Add(eventType, new List<object>());
        }

        Managers.Instance.m_EventManager.EventDictionary[eventType].Add(listener);
    }
    
    /// <summary>
    /// Func listeners are stored in the same lists. TriggerEventFunction fires the parameterless
    /// form.
    /// </summary>
    public void AddListener<TResult>(EVENT eventType, Func<TResult> listener)
    {
        if (!Managers.Instance.m_EventManager.EventDictionary.ContainsKey(eventType))
        {
            Managers.Instance.m_EventManager.EventDictionary.Add(eventType, new List<object>());
        }

        Managers.Instance.m_EventManager.EventDictionary[eventType].Add(listener);
    }

    public void AddListener<T, TResult>(EVENT eventType, Func<T, TResult> listener)
    {
        if (!Managers.Instance.m_EventManager.EventDictionary.ContainsKey(eventType))
        {
            Managers.Instance.m_EventManager.EventDictionary.Add(eventType, new List<object>());
        }

        Managers.Instance.m_EventManager.EventDictionary[eventType].Add(listener);
    }

    public void AddListener<T1, T2, TResult>(EVENT eventType, Func<T1, T2, TResult> listener)
    {
        if (!Managers.Instance.m_EventManager.EventDictionary.ContainsKey(eventType))
        {
            Managers.Instance.m_EventManager.EventDictionary.Add(eventType, new List<object>());
        }

        Managers.Instance.m_EventManager.EventDictionary[eventType].Add(listener);
    }

    public void RemoveListeners(EVENT eventType)
    {
        // Returns without doing anything when Managers.Instance is null.
        if (Managers.Instance == null) return;
        if (Managers.Instance.m_EventManager.EventDictionary.ContainsKey(eventType))
        {
            // Clears entries back to front and leaves the empty list under the key instead of
            // deleting it, so later AddListener calls reuse that list.
            for (int i = Managers.Instance.m_EventManager.EventDictionary[eventType].Count - 1; i >= 0; i--)
            {
                Managers.Instance.m_EventManager.EventDictionary[eventType].RemoveAt(i);
            }
        }
    }

    public void RemoveListener(EVENT eventType, Action listener)
    {
        if (Managers.Instance == null) return;
        // A list for eventType must already exist, since the indexer throws KeyNotFoundException
        // otherwise. List.Remove drops only the first equal entry. Delegate equality compares
        // target and method, so passing the same method group again matches its registration.
        if (Managers.Instance.m_EventManager.EventDictionary[eventType].Contains(listener))
        {
            Managers.Instance.m_EventManager.EventDictionary[eventType].Remove(listener);
        }
    }
    
    public void RemoveListener<T>(EVENT eventType, Action<T> listener)
    {
        if (Managers.Instance == null) return;
        if (Managers.Instance.m_EventManager.EventDictionary[eventType].Contains(listener))
        {
            Managers.Instance.m_EventManager.EventDictionary[eventType].Remove(listener);
        }
    }
    
    public void RemoveListener<T1,T2>(EVENT eventType, Action<T1, T2> listener)
    {
        if (Managers.Instance == null) return;
        if (Managers.Instance.m_EventManager.EventDictionary[eventType].Contains(listener))
        {
            Managers.Instance.m_EventManager.EventDictionary[eventType].Remove(listener);
        }
    }
    
    public void RemoveListener<T1,T2, T3>(EVENT eventType, Action<T1, T2, T3> listener)
    {
        if (Managers.Instance == null) return;
        if (Managers.Instance.m_EventManager.EventDictionary[eventType].Contains(listener))
        {
            Managers.Instance.m_EventManager.EventDictionary[eventType].Remove(listener);
        }
    }

    public void RemoveListener<TResult>(EVENT eventType, Func<TResult> listener)
    {
        if (Managers.Instance == null) return;
        if (Managers.Instance.m_EventManager.EventDictionary[eventType].Contains(listener))
        {
            Managers.Instance.m_EventManager.EventDictionary[eventType].Remove(listener);
        }
    }
    
    public void RemoveListener<T,TResult>(EVENT eventType, Func<T, TResult> listener)
    {
        if (Managers.Instance == null) return;
        if (Managers.Instance.m_EventManager.EventDictionary[eventType].Contains(listener))
        {
            Managers.Instance.m_EventManager.EventDictionary[eventType].Remove(listener);
        }
    }
    
    public void RemoveListener<T1, T2,TResult>(EVENT eventType, Func<T1, T2, TResult> listener)
    {
        if (Managers.Instance == null) return;
        if (Managers.Instance.m_EventManager.EventDictionary[eventType].Contains(listener))
        {
            Managers.Instance.m_EventManager.EventDictionary[eventType].Remove(listener);
        }
    }

    public void TriggerEvent(EVENT eventType)
    {
        // An EVENT that never had a listener is ignored.
        if (Managers.Instance.m_EventManager.EventDictionary.ContainsKey(eventType))
        {
            // A listener that adds or removes listeners for this same EVENT while running changes
            // the list during enumeration, and List's enumerator then throws
            // InvalidOperationException.
            foreach (var value in Managers.Instance.m_EventManager.EventDictionary[eventType])
            {
                ((Action)value)();
            }
        }
    }

    public void TriggerEvent<T>(EVENT eventType, T parameter)
    {
        if (Managers.Instance.m_EventManager.EventDictionary.ContainsKey(eventType))
        {
            // Each entry is cast to Action<T>. A listener stored under this EVENT with another
            // signature throws InvalidCastException when it is reached.
            foreach (var value in Managers.Instance.m_EventManager.EventDictionary[eventType])
            {
                ((Action<T>)value)(parameter);
            }
        }
    }
    /// <summary>
    /// Calls each listener as Func&lt;TResult&gt; and discards the values they return.
    /// </summary>
    public void TriggerEventFunction<TResult>(EVENT eventType, TResult result)
    {
        if (Managers.Instance.m_EventManager.EventDictionary.ContainsKey(eventType))
        {
            foreach (var value in Managers.Instance.m_EventManager.EventDictionary[eventType])
            {
                ((Func<TResult>)value)();
            }
        }
    }
    
    public void TriggerEvent<T1, T2>(EVENT eventType, T1 parameter1, T2 parameter2)
    {
        if (Managers.Instance.m_EventManager.EventDictionary.ContainsKey(eventType))
        {
            // Type arguments are often inferred from the arguments. For example,
            // CHANGE_HOUSE_LAYOUT calls passing two List<string> values cast to
            // Action<List<string>, List<string>>.
            foreach (var value in Managers.Instance.m_EventManager.EventDictionary[eventType])
            {
                ((Action<T1, T2>)value)(parameter1, parameter2);
            }
        }
    }
    
    public void TriggerEvent<T1, T2, T3>(EVENT eventType, T1 parameter1, T2 parameter2, T3 parameter3)
    {
        if (Managers.Instance.m_EventManager.EventDictionary.ContainsKey(eventType))
        {
            // Same rule with three arguments: the stored delegate must be exactly Action<T1, T2,
            // T3>.
            foreach (var value in Managers.Instance.m_EventManager.EventDictionary[eventType])
            {
                ((Action<T1, T2, T3>)value)(parameter1, parameter2, parameter3);
            }
        }
    }
}

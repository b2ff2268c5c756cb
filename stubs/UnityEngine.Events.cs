/*
 * Stand-in for Unity's events (UnityEngine.Events) as Il2CppInterop exposes them: the UnityAction types are
 * classes made from managed delegates by a cast, and UnityEvent runs its listeners when invoked. In the game
 * the real UnityEngine assembly takes its place.
 */
namespace UnityEngine.Events;

public sealed class UnityAction
{
    private readonly Action _action;
    private UnityAction(Action action) => _action = action;
    public static implicit operator UnityAction(Action action) => new(action);
    public void Invoke() => _action();
}

public sealed class UnityAction<T0>
{
    private readonly Action<T0> _action;
    private UnityAction(Action<T0> action) => _action = action;
    public static implicit operator UnityAction<T0>(Action<T0> action) => new(action);
    public static UnityAction<T0> operator +(UnityAction<T0>? a, UnityAction<T0> b) => new(a?._action + b._action);
    public void Invoke(T0 arg0) => _action(arg0);
}

public sealed class UnityAction<T0, T1>
{
    private readonly Action<T0, T1> _action;
    private UnityAction(Action<T0, T1> action) => _action = action;
    public static implicit operator UnityAction<T0, T1>(Action<T0, T1> action) => new(action);
    public static UnityAction<T0, T1> operator +(UnityAction<T0, T1>? a, UnityAction<T0, T1> b) => new(a?._action + b._action);
    public void Invoke(T0 arg0, T1 arg1) => _action(arg0, arg1);
}

public class UnityEvent
{
    private readonly List<UnityAction> _listeners = [];
    public void AddListener(UnityAction call) => _listeners.Add(call);

    public void Invoke()
    {
        foreach (var listener in _listeners.ToList()) listener.Invoke();
    }
}

public class UnityEvent<T0>
{
    private readonly List<UnityAction<T0>> _listeners = [];
    public void AddListener(UnityAction<T0> call) => _listeners.Add(call);

    public void Invoke(T0 arg0)
    {
        foreach (var listener in _listeners.ToList()) listener.Invoke(arg0);
    }
}

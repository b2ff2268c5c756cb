/*
 * Hooks on the game's events. Each hook is a subscription: disposing it takes the handler off the game's
 * event, and until then it is listed in ActiveSubscriptions.
 */
namespace SwarmKit.Services;

/// <summary>A handler on an event; disposing it unhooks it.</summary>
public interface IEventSubscription : IDisposable
{
}

public sealed class Il2CppEvent : IEventSubscription
{
    private static readonly List<IEventSubscription> Active = [];
    private Action? _unhook;

    private Il2CppEvent(Action unhook) => _unhook = unhook;

    /// <summary>The hooks not yet disposed.</summary>
    public static IReadOnlyList<IEventSubscription> ActiveSubscriptions => Active;

    /// <summary>Adds <paramref name="handler"/> through <paramref name="add"/>; disposing the result
    /// removes it through <paramref name="remove"/>.</summary>
    public static IEventSubscription Subscribe<T>(T handler, Action<T> add, Action<T> remove) where T : Delegate
    {
        add(handler);
        var subscription = new Il2CppEvent(() => remove(handler));
        Active.Add(subscription);
        return subscription;
    }

    public void Dispose()
    {
        _unhook?.Invoke();
        _unhook = null;
        Active.Remove(this);
    }
}

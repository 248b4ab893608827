using System;

/// <summary>This operation defines how the server handles events when players join a game.</summary>
public enum EventCaching : byte
{
    /// <summary>Default value: Do not cache any event or events (nothing is deleted or removed).</summary>
    DoNotCache = 0,

    /// <summary>This cache mode is not in use in any current SDK and officially deprecated.</summary>
    [Obsolete]
    MergeCache,

    /// <summary>This cache mode is not in use in any current SDK and officially deprecated.</summary>
    [Obsolete]
    ReplaceCache,

    /// <summary>This cache mode is obsolete in all current SDKs. Please remove any usages for AddToRoomCache (instead).</summary>
    [Obsolete]
    RemoveCache,

    /// <summary>Insert a new event to a (persistent) cache that is sent to players who join later.</summary>
    AddToRoomCache = 4,

    /// <summary>All players receive this event now but also players who join later (like Lobby chat messages).</summary>
    AddToRoomCacheGlobal = 5,

    /// <summary>Remove all of these events. If a name is set in the event, any such event will be deleted.</summary>
    RemoveFromRoomCache = 6,

    /// <summary>Remove all of these events that were sent from the same sender.</summary>
    RemoveFromRoomCacheForActorsLeft = 7,

    /// <summary>Sends an event just like AddToRoomCache in piggy-backed "slices" of evs which are removed when the update is done.</summary>
    SliceIncreaseIndex = 10,

    /// <summary>Sets the slice index where set the current is and where the next begins at. This index is max used so far.</summary>
    SliceSetIndex = 11,

    /// <summary>Purges all room cache contents with a lower index.</summary>
    SlicePurgeIndex = 12,

    /// <summary>Purges cached events with lower slice index but does not reset the current max value.</summary>
    SlicePurgeUpToIndex = 13,
}

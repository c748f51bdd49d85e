// The bases of the empty handlers (CacheHandler, NodeHandler, ItemHandler, RecordHandler,
// ValueHandler, StoreHandler) and the parts they hand on, written from the handlers' constructors:
// the first commit declares none of them, and nothing in it makes a handler. Options is the
// library's option flags.

/// <summary>
/// What a handler works for.
/// </summary>
internal interface Host {
}

/// <summary>
/// What a handler belongs to.
/// </summary>
internal interface Owner {
}

/// <summary>
/// Where a handler's item comes from.
/// </summary>
internal interface Source {
}

/// <summary>
/// What a handler writes to.
/// </summary>
internal interface Target {
}

internal abstract class BaseHandler {
	private Host host;
	private Options options;

	internal BaseHandler(Host host, Options options) {
		this.host = host;
		this.options = options;
	}
}

internal abstract class BaseNode {
	private Owner owner;
	private Options options;

	internal BaseNode(Owner owner, Options options) {
		this.owner = owner;
		this.options = options;
	}
}

internal abstract class ItemBase {
	private Owner owner;
	private Source source;

	internal ItemBase(Owner owner, Source source) {
		this.owner = owner;
		this.source = source;
	}
}

internal abstract class RecordBase {
	private Owner owner;
	private Target target;

	internal RecordBase(Owner owner, Target target) {
		this.owner = owner;
		this.target = target;
	}
}

internal abstract class ValueBase {
	private Owner owner;
	private Target target;

	internal ValueBase(Owner owner, Target target) {
		this.owner = owner;
		this.target = target;
	}
}

/// <summary>
/// In this assembly StoreBase is the store handler's base; the library's StoreBase (its column
/// store's base) is another class.
/// </summary>
internal abstract class StoreBase {
	private Host host;
	private Target target;

	internal StoreBase(Host host, Target target) {
		this.host = host;
		this.target = target;
	}
}

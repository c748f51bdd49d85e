/// <summary>
/// Checks key ranges against the owner's page: the given range when attached, else Key.Empty
/// bounds, also after Refresh; a match invalidates with Mode.Refresh and Flags.Page.
/// </summary>
internal class PageBinding : BindingBase {
	internal PageBinding(Owner owner, Target target) : base(owner, target) { }
	protected override void HandleUpdate(Key first, Key last) {
		if (base.IsAttached()) {
			Update(first, last);
			return;
		}

		UpdateAll();
	}
	internal override void Refresh() {
		base.Refresh();
		UpdateAll();
	}
	private void UpdateAll() {
		Update(
			Key.Empty,
			Key.Empty
			);
	}
	private void Update(Key first, Key last) {
		if (base.GetOwner().GetPage().Contains(first, last)) {
			base.Invalidate(
				Mode.Refresh,
				Flags.Page
				);
		}
	}
} // class PageBinding

namespace Zalmera
{
	// Member names are the sorting-layer names, in drawing order.
	public enum S_Layers
	{
		Default,
		S_PICK,
		S_DRAG,
		S_LIGHT,
		S_UI,
		S_OVERUI
	}
}

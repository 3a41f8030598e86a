public partial class CameraOptions
{
	public virtual void ApplyCameraOptions() { throw new System.NotImplementedException("Player issue"); }
}

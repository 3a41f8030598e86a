public partial class EMPManager
{
	private void CalcNoise() { throw new System.NotImplementedException("Combat issue"); }
}

namespace LevelsStructure
{
	/// <summary>
	/// A map cell; public fields and the empty constructor let XmlSerializer read it.
	/// </summary>
	public class MyVector2
	{
		public int x;
		public int y;
		
		public MyVector2()
		{
		}
	}
}

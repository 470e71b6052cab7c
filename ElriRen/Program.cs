namespace ElriRen
{
#if WINDOWS || XBOX
	internal static class Program
	{
		static void Main(string[] args)
        {
            if(args.Length >= 1)
            {
                Global.RunTestMaze = args[0];
            }
			using (ElriRen game = new ElriRen())
			{
				game.Run();
			}
		}
	}
#endif
}

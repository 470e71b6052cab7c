namespace ElriRen
{
    /// <summary>
    /// The kinds of actor a maze file lists in Acteur.Type.
    /// </summary>
    public static class GameObject
    {
        public enum ActeurType { Pacman = 0, Ghost1 = 1, Ghost2 = 2, Ghost3 = 3 }
    }
}

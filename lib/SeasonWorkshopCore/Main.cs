namespace SeasonWorkshopCore
{
    public static class Main
    {
        private static string _ProductKey = "";

        /// <summary>
        /// Starts the library for the program with the product key it is built for.
        /// </summary>
        public static void Update(string pProductKey)
        {
            _ProductKey = pProductKey ?? "";
        }
    }
}

namespace GarvaNo
{
    public static class ArrayUtils
    {
        /// <summary>
        /// One of the values, each equally likely. The array must not be empty.
        /// </summary>
        public static string GetRandomString(string[] values)
        {
            return values[UnityEngine.Random.Range(0, values.Length)];
        }
    }
}

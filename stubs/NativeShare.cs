// Stand-in for the phone's share sheet (not rebuilt): prints what it was handed.
using System;

public static class NativeShare
{
    public static void Share(string body, string filePath, string url, string subject)
    {
        Console.WriteLine("[Share] " + subject + " | " + body + " | " + url + " | " + filePath);
    }
}

// Stand-in for the build's hidden-string table, which is not part of this source. It decodes
// nothing: z.ej(n) returns the placeholder name "z" + n in decimal, and data files use those names.
public static class z
{
    public static string ej(int n)
    {
        return "z" + n;
    }
}

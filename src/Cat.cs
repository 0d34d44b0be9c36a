// The cat's laboratory in the belt tutorial; with none in the scene the belt conditions are unmet.
public static class Cat
{
    public static CatLaboratory ParentLaboratory;
}

namespace FireFormInterfaces
{
   /// <summary>One PDF field: its name (with a slot number after "#") and its text.</summary>
   public class FieldData
   {
      public string Name { get; set; }
      public string Value { get; set; }

      public FieldData Clone()
      {
         return new FieldData { Name = Name, Value = Value };
      }
   }
}

/*
 * Evaluates a formula row at a level by picking one of four curves from its Formula code; any
 * other code gives 0.
 */
using UnityEngine;

public static class Formula
{
  public static float CalculateValue(this FormulaData data, float LV)
  {
    switch (data.Formula)
    {
      case 1:
        return Formula.Formula_1(data, LV);
      case 2:
        return Formula.Formula_2(data, LV);
      case 3:
        return Formula.Formula_3(data, LV);
      case 4:
        return Formula.Formula_4(data, LV);
      default:
        return 0.0f;
    }
  }

  private static float Formula_1(FormulaData data, float LV) => (LV + data.A) * data.B + data.C;

  private static float Formula_2(FormulaData data, float LV) => (LV + data.A) / data.B + data.C;

  private static float Formula_3(FormulaData data, float LV)
  {
    if (data.C == 1.0f)
      return 0.0f;
    // Rises from A at level 1 to B at level C, shaped by exponent D and rounded up: A 10, B 110, C
    // 5, D 2 at level 3 gives 10 + 100 × 0.25 = 35. A C of 1 returns 0 before the division by
    // zero.
    return Mathf.Ceil(data.A + (data.B - data.A) * Mathf.Pow((LV - 1.0f) / (data.C - 1.0f), data.D));
  }

  private static float Formula_4(FormulaData data, float LV) => data.A / LV;
}

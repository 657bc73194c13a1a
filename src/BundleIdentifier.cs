using System.Collections.Generic;
using System.Globalization;

// A version such as "1.2.3"; text that is not dot-separated whole numbers is invalid.
[System.Serializable]
public class BundleIdentifier {
    public List<int> numbers = new List<int>();
    public bool isValid;

    public BundleIdentifier() {
    }

    public BundleIdentifier(string version) {
        foreach (string part in (version ?? "").Trim().Split('.')) {
            int n;
            if (!int.TryParse(part, NumberStyles.None, CultureInfo.InvariantCulture, out n)) {
                numbers.Clear();
                return;
            }
            numbers.Add(n);
        }
        isValid = true;
    }

    // Part by part, a missing part counting as 0: "1.2" is older than "1.10" and equal to "1.2.0".
    public bool IsThisOlderThan(BundleIdentifier other) {
        if (!isValid || !other.isValid) {
            return false;
        }
        for (int i = 0; i < numbers.Count || i < other.numbers.Count; i++) {
            int a = i < numbers.Count ? numbers[i] : 0;
            int b = i < other.numbers.Count ? other.numbers[i] : 0;
            if (a != b) {
                return a < b;
            }
        }
        return false;
    }
}

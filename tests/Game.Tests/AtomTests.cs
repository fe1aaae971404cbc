/*
 * Checks that each sheet row becomes an Atom whose name, plural flag, text fallbacks and finisher
 * alternative follow that row's fields, and that a row's tags read back the same by column index
 * and by column name.
 */
using Google2u;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class AtomTests
{
	static Atom Make(string id)
	{
		Atom atom = new GameObject().AddComponent<Atom>();
		atom.SetAtom(id, AtomsList.Instance.GetRow(id));
		return atom;
	}

	[Fact]
	public void SheetRowsBecomeAtomsWithTheirRules()
	{
		foreach (string id in AtomsList.Instance.rowNames)
		{
			AtomsListRow row = AtomsList.Instance.GetRow(id);
			Atom atom = Make(id);
			Assert.Equal(id, atom.gameObject.name);
			// An empty _Text column marks the atom plural, yet its Text must still come out
			// non-empty.
			Assert.Equal(row._Text.Length == 0, atom.Plural);
			Assert.NotEqual("", atom.Text);
			Assert.Equal(row._TextPlural.Length == 0 ? atom.Text : row._TextPlural, atom.TextPlural);
			Assert.Equal(row._ComboDesc.Length == 0 ? atom.Text : row._ComboDesc, atom.ComboDesc);
			if (atom.IsFinisher())
				Assert.Equal(row._FinisherAlternative.Length > 0 && row._FinisherAlternative != atom.Text, atom.HasAlternative());
			else
				Assert.False(atom.HasAlternative());
		}
		Assert.True(Make("AND").IsConnector());
		Assert.Null(AtomsList.Instance.GetRow("NO_SUCH_ROW"));
	}

	[Fact]
	public void TagsReadBackAsTheSheetWroteThemByIndexAndByName()
	{
		AtomsListRow row = AtomsList.Instance.GetRow("IS_DECEASED");
		Assert.Equal("AGE|SERIOUS", row[5]);
		Assert.Equal("AGE|SERIOUS", row.GetStringData("Tags"));
	}
}

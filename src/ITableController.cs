/*
 * Data source and tap handler for a sectioned table: per-section counts, titles and row setup,
 * plus active state and camera.
 */
using UnityEngine;

public interface ITableController
{
	void SetRowInfo(int sectionIndex, int rowIndex, TableRow rowObject);

	int GetSectionCount();

	int GetRowCountForSection(int sectionIndex);

	bool HasTitleForSection(int section);

	string GetSectionTitle(int sectionIndex);

	bool IsTableActive();

	Camera GetActiveCamera();

	void HandleTap(int sectionIndex, int rowIndex);
}

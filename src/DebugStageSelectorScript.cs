/*
 * Debug panel with two dropdowns that read and write StageController's DebugBlock and
 * DebugDifficulty. Option 0 in each is "-", which maps to a stored value of -1, so a dropdown
 * index is always the stored value plus one. Block names come from the first stage prefab's
 * StageScaloni, using blockName or the object's name when that is empty. Captions are rewritten by
 * hand from the stored values on start and on each enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugStageSelectorScript : MonoBehaviour {

    public Dropdown blockCombo;
    public Dropdown difficultyCombo;

    private StageBlocksController blocksController;
	// Use this for initialization
	void Start () {
        InitBlockCombo();
        InitDifficultyCombo();
	}

    void OnEnable(){
        // OnEnable can run before Start, so blocksController may still be null here; UpdateCaption
        // then shows "-".
        blockCombo.value = StageController.Instance.DebugBlock+1;
        difficultyCombo.value = StageController.Instance.DebugDifficulty+1;
        UpdateCaption(blocksController);
        UpdateDifficultyCaption();
    }

    private StageScaloni GetStage(){
        var stagePrefab = StageController.Instance.stagePrefabs[0];
        return stagePrefab.GetComponentInChildren<StageScaloni>();
    }

    private void InitBlockCombo(){
        blockCombo.options.Clear();
        blockCombo.options.Add(new Dropdown.OptionData{text = "-"});

        blocksController = GetStage().stageScaloniController;

        for(int i=0 ; i < blocksController.blocks.Length ; i++){
            StageBlock block = blocksController.blocks[i];
            blockCombo.options.Add(new Dropdown.OptionData{text = string.IsNullOrEmpty(block.blockName)?block.name:block.blockName});
        }
        blockCombo.value = StageController.Instance.DebugBlock+1;
        UpdateCaption(blocksController);

        
    }
    private void InitDifficultyCombo(){
        difficultyCombo.options.Clear();
        difficultyCombo.options.Add(new Dropdown.OptionData{text = "-"});


        // Adds 21 options, difficulties 0 through 20, after the "-" entry.
        for(int i=0 ; i <= 20 ; i++){
            difficultyCombo.options.Add(new Dropdown.OptionData{text = i.ToString()});
        }
        difficultyCombo.value = StageController.Instance.DebugDifficulty+1;
        UpdateDifficultyCaption();
    }

    private void UpdateDifficultyCaption(){
        if(StageController.Instance.DebugDifficulty >= 0){
            difficultyCombo.captionText.text = StageController.Instance.DebugDifficulty.ToString();
        }else{
            difficultyCombo.captionText.text = "-";
        }
    }

    private void UpdateCaption(StageBlocksController blocksController){
        if(StageController.Instance.DebugBlock >= 0 && blocksController != null){
            // A stored block index past the end of the block list shows "-" instead of indexing
            // out of range.
            if(blocksController.blocks.Length > StageController.Instance.DebugBlock){
                StageBlock block = blocksController.blocks[StageController.Instance.DebugBlock];
                blockCombo.captionText.text = string.IsNullOrEmpty(block.blockName)?block.name:block.blockName;
            }else{
                blockCombo.captionText.text = "-";
            }
            
        }else{
            blockCombo.captionText.text = "-";
        }
    }

    public void OnBlockValueChanged(int value){
        // Reads the dropdown's own value rather than the argument; index 0 ("-") stores -1.
        StageController.Instance.DebugBlock = blockCombo.value-1;
    }
    public void OnDifficultyValueChanged(int value){
        StageController.Instance.DebugDifficulty = difficultyCombo.value-1;
    }
}

// Deposit from a branch: the branch's cash/bank account pays the chosen account.
(async function () {
    await gl.fillCashBank('#depositBranchSelect');
    await gl.fillCashBank('#depositAccountSelect');
    $('#btnDepositSave').on('click', function () {
        gl.save('POST', '/cash-bank/deposit', {
            fromId: $('#depositBranchSelect').val() || null, toId: $('#depositAccountSelect').val() || null,
            amount: Number($('#depositAmount').val()) || 0, referenceId: $('#depositReferenceId').val(), notes: $('#depositNotes').val()
        }, '#cashBankDepositModal', '#depositBranchSelect-error');
    });
})();

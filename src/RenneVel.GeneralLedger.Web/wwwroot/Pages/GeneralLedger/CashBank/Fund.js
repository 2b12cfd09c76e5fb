// Fund the account of the row from another cash/bank account.
(async function () {
    await gl.fillCashBank('#fundAccountSelect');
    $('#btnFundSave').on('click', function () {
        gl.save('POST', '/cash-bank/fund', {
            fromId: $('#fundAccountSelect').val() || null, toId: $('#fundCashBankId').val() || null,
            amount: Number($('#fundAmount').val()) || 0, referenceId: $('#fundReferenceId').val(), notes: $('#fundNotes').val()
        }, '#cashBankFundModal', '#fundAccountSelect-error');
    });
})();

// Cash a wallet out into a bank account: gross less the fee lands in the bank, the fee in bank fees.
(async function () {
    await gl.fillCashBank('#cashOutWalletSelect');
    $('#cashOutWalletSelect').val($('#cashOutWalletSelect').data('wallet') || '');
    await gl.fillCashBank('#cashOutBankSelect');
    $('#btnCashOutSave').on('click', function () {
        gl.save('POST', '/cash-bank/cash-out', {
            fromId: $('#cashOutWalletSelect').val() || null, toId: $('#cashOutBankSelect').val() || null,
            amount: Number($('#cashOutGross').val()) || 0, fee: Number($('#cashOutFee').val()) || 0,
            referenceId: $('#cashOutReferenceId').val(), notes: $('#cashOutNotes').val()
        }, '#walletCashOutModal', '#cashOutWalletSelect-error');
    });
})();

// Lists the ledger's roles with the account each maps to, and saves the mapping.
$(async function () {
    var roles = await gl.api('GET', '/account-roles');
    for (var role of roles) {
        var $select = $('<select class="form-select">').attr('data-role', role.name);
        $('#accountRolesBody').append($('<tr>').append($('<td>').text(role.name), $('<td>').append($select)));
        await gl.fillAccounts($select, role.accountId);
    }
    $('#accountRolesForm').on('submit', function (e) {
        e.preventDefault();
        var input = $('#accountRolesBody select').map(function () {
            return { name: $(this).data('role'), accountId: $(this).val() || null };
        }).get();
        gl.run(gl.api('PUT', '/account-roles', input), function () { gl.message('Saved.', true); });
    });
});
